/*
 * Draws the player laser as a smoothed curve through a chain of transforms, lays 2D trigger
 * colliders along it and scrolls its texture. Init must run first: it binds the followed
 * transform, sets the base material, takes the EndPoint from obj[5] and sizes the arc buffer, and
 * Update does nothing until then. Each frame Update copies the target's pose, samples obj
 * positions, smooths them with MakeSmoothCurve, feeds the LineRenderer and, while the width is
 * positive, re-fits one collider per segment while summing the length that sets texture tiling.
 * SetPowerOn swaps material and sound, and the LaserHit methods shorten or reset the end point
 * through EndPoint.SetHit.
 */
using UnityEngine;
using System.Collections.Generic;

using System;

public class Curver : MonoBehaviour
{
    /// <summary>
    /// SetLaserWidth resizes entries 0 and 1, so this needs at least two.
    /// </summary>
    public LaserPointer[] laserPointer; 	// 레이져 포인터
    /// <summary>
    /// Curve control points in order; Init reads obj[5], so at least six are needed.
    /// </summary>
    public Transform[] obj;

    /// <summary>
    /// MakeSmoothCurve rounds this to an integer and treats anything below 1 as 1.
    /// </summary>
    public float smoothLine;
    public float laserWidth;
    public Material[] materials;

    Transform myTF;
    Transform targetTF;
    
    EndPoint ep;    // 레이져 끝점

    LineRenderer lineRenderer;
    Material mat;

    Vector3[] arc;
    /// <summary>
    /// Reused by segment index across frames; it grows when the curve gains segments and never
    /// shrinks.
    /// </summary>
    List<BoxCollider2D> colliderObj;
    
    /// <summary>
    /// Sum of segment lengths, rebuilt each frame only while laserWidth is above zero; it sets the
    /// texture tiling.
    /// </summary>
    public float length;    // 레이져 길이

    AudioSource audio;

    /// <summary>
    /// Nearest transform reported to LaserHit(Transform); LaserHitEnd clears it only for that same
    /// transform.
    /// </summary>
    public Transform bossTf;

    private void Awake()
    {
        audio = GetComponent< AudioSource > ();
    }

    public void Init (Transform tf)
    {        
        if(lineRenderer == null)
		{
            lineRenderer = GetComponent<LineRenderer>();
        }
        myTF = GetComponent<Transform>();
        targetTF = tf;

        lineRenderer.sharedMaterial = materials[ 0 ];
        mat = lineRenderer.sharedMaterial;
        ep = obj[ 5 ].GetComponent< EndPoint >();

        arc = new Vector3[obj.Length];
        colliderObj = new List<BoxCollider2D>();

        // A zero width hides the line; SetLaserWidth applies the same rule later.
        lineRenderer.enabled = laserWidth == 0 ? false : true;
    }

    private void OnEnable ()
	{
        // Only the clip is set here and playback is stopped when effects are muted or the FSM is
        // in "main"; nothing here starts playing.
        audio.clip = AudioProvider.Instance.GetAudioClip( "player_laser" );

        if( SettingData.Instance.effectVolume == 0 || GameControl.Instance.fsm.ActiveStateName.Equals( "main" ) )
		{
            audio.Stop();
		}

        // Paired with the removal in OnDisable so a disabled laser gets no pause calls and the
        // handler is not added twice.
        GameControl.OnPause.OnAction += Pause;
    }

    private void OnDisable() 
	{
        GameControl.OnPause.OnAction -= Pause;
    }
    
    void Update()
    {
        if (myTF == null || targetTF == null)
            return;

        myTF.position = targetTF.position;
        myTF.rotation = targetTF.rotation;
        // Offsets along the target's own axes after copying its pose: 0.3 up and 0.5 forward.
        myTF.Translate(0, 0.3f, 0.5f);

        for (int i = 0; i < obj.Length; i++)
		{
            arc[i] = obj[i].position;
        }

        // Six points with smoothLine 3 give 6 * 3 = 18 samples.
        Vector3[] smoothedArc = MakeSmoothCurve(arc, smoothLine);
        lineRenderer.SetVertexCount(smoothedArc.Length);
        
        for (int i = 0; i < smoothedArc.Length; i++)
		{
            lineRenderer.SetPosition(i, smoothedArc[i]);
        }

        if (laserWidth > 0)
        {
            length = 0;

            // n samples give n - 1 segments, each with the collider at index i - 1.
            for (int i = 1; i < smoothedArc.Length; i++)
            {
                addColliderToLine(i - 1, smoothedArc[i - 1], smoothedArc[i]);
            }
        }

        if (mat != null)
        {
            // Length 10 tiles the texture 1.3 times; the offset wraps into (-1, 0], for example
            // -0.8 at time 0.1.
            mat.SetTextureScale( "_MainTex", new Vector2( length * 0.13f, 1 ) );
            mat.SetTextureOffset( "_MainTex", new Vector2( (-8 * Time.time) % 1 , 0 ) );
        }
    }

    void Pause( bool pause )
	{
        if ( pause == true )
		{
            if( SettingData.Instance.effectVolume > 0 )
			{
                audio.Stop();
			}
        }
		else
		{
            if( SettingData.Instance.effectVolume > 0 )
			{
                audio.Play();
			}
        }
    }

    public void SetLaserWidth(float width)
    {
        if(lineRenderer == null)
		{
			lineRenderer = GetComponent < LineRenderer >();
		}

        laserWidth = width;
        
		// The line is drawn 2.5 times the collider height: width 0.4 gives a 1.0 line over
		// 0.4-tall colliders.
		float tempWidth = width * 2.5f;
        lineRenderer.enabled = laserWidth == 0 ? false : true;
        lineRenderer.SetWidth(tempWidth, tempWidth);

        laserPointer[0].SetPointerSize(width);
        laserPointer[1].SetPointerSize(width);
        
        // colliderObj stays null until Init runs.
        if (colliderObj != null)
        {
            for (int i = 0; i < colliderObj.Count; i++)
            {
                colliderObj[i].enabled = laserWidth == 0 ? false : true;
            }
        }
    }
    
    private void addColliderToLine(int index, Vector3 startPos, Vector3 endPos)
    {
        BoxCollider2D ellipseEdgeCollider = null; // Create new ellpse edge and add to list

        if (colliderObj.Count > index)
        {
            ellipseEdgeCollider = colliderObj[index];
        }
        else
        {
            // New segment colliders are triggers tagged "laser" on the "pBullet" layer.
            ellipseEdgeCollider = new GameObject("Collider_" + index).AddComponent<BoxCollider2D>();
            ellipseEdgeCollider.isTrigger = true;
			ellipseEdgeCollider.tag = "laser";
            ellipseEdgeCollider.gameObject.layer = LayerMask.NameToLayer( "pBullet" );
            colliderObj.Add(ellipseEdgeCollider);
        }

		// Parenting under the line's transform keeps the colliders in its hierarchy.
		ellipseEdgeCollider.transform.parent = lineRenderer.transform;

		float dis = Vector3.Distance(startPos, endPos);
        
		length += dis;

        // Box spans the segment length with the laser width as height; BoxCollider2D uses only x
        // and y.
        ellipseEdgeCollider.size = new Vector3(dis, laserWidth, 1);        
        
        Vector3 addColliderToCenter = (startPos + endPos) / 2;
        ellipseEdgeCollider.transform.position = addColliderToCenter;
        
        // A segment with equal x values keeps 90 degrees.
        float angle = 90;
        
        if (!((startPos.x - endPos.x) == 0))
        {
            if (startPos.x - endPos.x == 0)
            {
				angle = 0;
			}
            else
            {
                // Start (0,0) to end (2,2) gives slope 1 and 45 degrees; start (2,0) to end (0,2)
                // meets the sign test and gives -45 degrees.
                angle = Mathf.Abs(startPos.y - endPos.y) / Mathf.Abs(startPos.x - endPos.x);

                if ((startPos.y < endPos.y && startPos.x > endPos.x) ||
                    (endPos.y < startPos.y && endPos.x > startPos.x))
                {
                    angle *= -1;
                }

                angle = Mathf.Rad2Deg * Mathf.Atan(angle);
            }
        }

        ellipseEdgeCollider.transform.rotation = Quaternion.Euler(0, 0, angle);
    }

    public void SetPowerOn(bool on)
    {
        if(on)
		{
            // materials[1] is the power look and materials[0] the normal one.
            lineRenderer.sharedMaterial = materials[ 1 ];
            // The sound swaps only when effects are audible and the FSM is not in "main".
            if( SettingData.Instance.effectVolume > 0 && GameControl.Instance.fsm.ActiveStateName.Equals( "main" ) == false )
			{
                audio.Stop();
                audio.clip = AudioProvider.Instance.GetAudioClip( "player_plasma" );
                audio.Play();
            }
		}
		else
		{
            lineRenderer.sharedMaterial = materials[ 0 ];
            if( SettingData.Instance.effectVolume > 0 && GameControl.Instance.fsm.ActiveStateName.Equals( "main" ) == false )
			{
                audio.Stop();
                audio.clip = AudioProvider.Instance.GetAudioClip( "player_laser" );
                audio.Play();
            }
        }

        // Keeps mat on the material now drawn, so Update scrolls the right one.
        mat = lineRenderer.sharedMaterial;
    }

    public static Vector3[] MakeSmoothCurve(Vector3[] arrayToCurve, float smoothness)
    {
        List<Vector3> points;
        List<Vector3> curvedPoints;
        int pointsLength = 0;
        int curvedLength = 0;

        if (smoothness < 1.0f) 
			smoothness = 1.0f;

        pointsLength = arrayToCurve.Length;

        // Four points at smoothness 2.4 round to 2, so curvedLength is 7 and the loop takes 8
        // samples, t = 0, 1/7, ..., 1; an empty array gives capacity -1, which List rejects by
        // throwing.
        curvedLength = (pointsLength * Mathf.RoundToInt(smoothness)) - 1;
        curvedPoints = new List<Vector3>(curvedLength);

        float t = 0.0f;
        for (int pointInTimeOnCurve = 0; pointInTimeOnCurve < curvedLength + 1; pointInTimeOnCurve++)
        {
            t = Mathf.InverseLerp(0, curvedLength, pointInTimeOnCurve);

            // Repeated linear blending of a fresh copy leaves points[0] on the Bézier curve of all
            // points, so it passes only through the first and last.
            points = new List<Vector3>(arrayToCurve);

            for (int j = pointsLength - 1; j > 0; j--)
            {
                for (int i = 0; i < j; i++)
                {
                    points[i] = (1 - t) * points[i] + t * points[i + 1];
                }
            }

            curvedPoints.Add(points[0]);
        }
        
        return (curvedPoints.ToArray());
    }

    public void LaserHit( Vector3 pos, bool boss = false )
	{
        if( boss == true )
		{
            // Only boss hits move the end point here, pulled back 0.5 from the hit.
            float len = Vector3.Distance( pos, transform.position );
            len -= 0.5f;
            ep.SetHit( len );
		}
    }

    /// <summary>
    /// Keeps the nearer of this hit and bossTf: a farther hit uses bossTf's distance, while a
    /// nearer or equal one replaces bossTf.
    /// </summary>
    public void LaserHit( Transform pos )
	{
        float len = Vector3.Distance( pos.position, transform.position );
        if( bossTf != null )
		{
            float tmpLen = Vector3.Distance( bossTf.position, transform.position );
            if( len > tmpLen )
			{
                len = tmpLen;
			}
            else
			{
                bossTf = pos;
			}
		}
		else
		{
            bossTf = pos;
		}
        // A hit within 0.5 leaves zero or less, which SetHit treats as no hit and restores maxY.
        len -= 0.5f;
        ep.SetHit( len );
    }

    public void LaserHitEnd( Transform pos )
	{
        // Another transform leaving does not reset the end point.
        if( bossTf == pos )
		{
            bossTf = null;
            ep.SetHit( 0 );
            Debug.Log( "LaserHitEnd : " + pos.name );
		}
    }
}
