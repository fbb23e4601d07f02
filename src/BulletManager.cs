using UnityEngine;

// A player bullet: flies along its facing, hits enemies, and goes back to the pool.
public class BulletManager : MonoBehaviour
{
  public int pow;
  public float speed;
  public GameObject hitFxPrefab;
  public string hitFxName;
  // Beyond this distance from the origin the bullet is off screen.
  public float range = 20f;

  public void Init( BulletOption op )
  {
    // The same offset and turn that FireManager gives the muzzle flash.
    transform.Translate( op.pos.x, op.pos.y, 0.0f );
    transform.Rotate( Vector3.forward, op.angle );
    speed = op.speed;
    pow = (int)op.pow;
  }

  void Update()
  {
    transform.Translate( 0, speed * Time.deltaTime, 0 );
    Vector3 p = transform.position;
    if( Mathf.Abs( p.x ) > range || Mathf.Abs( p.y ) > range )
      PoolManagerUtility.Despawn( string.Empty, transform );
  }

  public void Destruction( Vector3 at )
  {
    GameObject fx = hitFxPrefab;
    if( fx == null && !string.IsNullOrEmpty( hitFxName ) )
      fx = PrefabProvider.Instance.GetPrefabObject( hitFxName );
    if( fx != null )
      PoolManagerUtility.Spawn( "fx", fx, at, Quaternion.identity );
    PoolManagerUtility.Despawn( string.Empty, transform );
  }
}
