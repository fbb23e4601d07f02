using UnityEngine;

/// <summary>
/// Places the laser's end point. In power mode it follows the nearest boss; otherwise it sits
/// currentY along local y, shifted sideways by the plane's tilt.
/// </summary>
public class EndPoint : MonoBehaviour {
    
    private Transform target;

    GameObject planeObject;

    public TiltManager tm;

    public float maxY;
    public float angle;
    
    Transform myTF;
    float left;
    float right;

    float currentY;

    bool powerMode;

    // Use this for initialization
    void Start () {
        myTF = GetComponent<Transform>();
        
        // Sideways offsets for the tilt angle, computed once. cos(90+a) equals -sin(a), so maxY 10
        // and angle 30 give -5 and 5.
        left = maxY * Mathf.Cos((90 + angle) * Mathf.Deg2Rad);
        right = maxY * Mathf.Cos((90 - angle) * Mathf.Deg2Rad);
        
        currentY = maxY;
    }

    private void OnEnable()
    {
        // tm comes from the tagged Player if one exists; otherwise Update tries the SubCamera.
        planeObject = GameObject.FindGameObjectWithTag("Player");
        if (planeObject)
        {
            tm = planeObject.GetComponent<PlaneManager>().mainPlanes.GetComponent<TiltManager>();
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (target)
        {
            myTF.position = target.position;
            // Local z is zeroed so the end stays in the laser's plane.
            myTF.localPosition = new Vector3(myTF.localPosition.x, myTF.localPosition.y, 0.0f);

            // The target is re-picked every frame and becomes null as soon as power mode is off.
            // Without a Player (the weapon preview) the nearest boss is taken from this end point.
            target = DataClass.Instance.gameData.PowerMode == 1 ? ( EnemyControl.Instance == null ? null : EnemyControl.Instance.FindNearBoss( ( planeObject ? planeObject.transform : myTF ).position ) ) : null;
        }
        else
        {
            Vector3 vec = Vector3.zero;
            vec.y = currentY;

            if (DataClass.Instance.gameData.PowerMode == 1)
            {
                if (tm == null)
                {
                    GameObject subCameraObject = GameObject.FindGameObjectWithTag("SubCamera");
                    if (subCameraObject)
                    {
                        tm = subCameraObject.GetComponent< WeaponCameraManager >().GetTiltManager();
                    }
                }

                // Directions other than left and right leave x at 0.
                if (tm.currentDir == PlaneDir.left)
                {
                    vec.x = left;
                }
                else if (tm.currentDir == PlaneDir.right)
                {
                    vec.x = right;
                }

                target = EnemyControl.Instance == null ? null : EnemyControl.Instance.FindNearBoss( ( planeObject ? planeObject.transform : myTF ).position );
            }

            myTF.localPosition = vec;
        }
    }

    /// <summary>
    /// A positive distance shortens the laser; zero or a negative value restores maxY.
    /// </summary>
    public void SetHit(float dis)
    {
        if (dis > 0)
        {
            currentY = dis;
        }
        else
        {
            currentY = maxY;
        }
    }
}
