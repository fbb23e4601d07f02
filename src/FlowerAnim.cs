/*
 * Moves a sprite in a random straight direction at speed. For ten seconds after Init, Update turns
 * the direction back inward whenever the position leaves bound, so the sprite bounces inside the
 * box; after that it keeps drifting without bouncing.
 */
using UnityEngine;

public class FlowerAnim : MonoBehaviour {

  [System.Serializable]
  public class BoundXY
  {
    public float minX;
    public float maxX;
    public float minY;
    public float maxY;
  }

  public BoundXY bound;
	public float speed;
  private Transform _myTF;
  public Vector3 dir;
	private float _time;

  void Start()
  {

  }

  public void Init( Vector3 pos )
  {
    _myTF = GetComponent<Transform>();
    dir = RandomDir();
    _myTF.position = pos;
    _time = 10;
  }

	void Update () 
  {
    if ( _time > 0 ) 
    {
      _time -= Time.deltaTime;
      if ( _myTF.position.x < bound.minX )
      {
        dir.x = Mathf.Abs( dir.x );
      }
      else if ( _myTF.position.x > bound.maxX )
      {
        dir.x = -Mathf.Abs( dir.x );
      }
      
      if ( _myTF.position.y < bound.minY )
      {
        dir.y = Mathf.Abs( dir.y );
      }
      else if ( _myTF.position.y > bound.maxY )
      {
        dir.y = -Mathf.Abs( dir.y );
      }
    }
    _myTF.Translate( dir * speed * Time.deltaTime );


  }

  Vector3 RandomDir()
  {
    Vector3 dir = Vector3.zero;
    // Whole degrees from 0 to 359; cos and sin turn the angle into a unit vector in the XY plane,
    // so 90 gives about (0, 1, 0).
    float rand = Random.Range( 0, 360 ) * Mathf.Deg2Rad;

    dir.x = Mathf.Cos( rand );
    dir.y = Mathf.Sin( rand );

    return dir;
  }
}
