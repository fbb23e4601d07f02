using UnityEngine;

// A player bullet: flies along its facing, hits enemies, and goes back to the pool.
public class BulletManager : MonoBehaviour
{
  public int pow;
  public float speed;
  public GameObject hitFxPrefab;
  // Beyond this distance from where it was put the bullet is off screen.
  public float range = 20f;

  protected Vector3 start;

  public void Init( BulletOption op )
  {
    // The same offset and turn that FireManager gives the muzzle flash.
    transform.Translate( op.pos.x, op.pos.y, 0.0f );
    transform.Rotate( Vector3.forward, op.angle );
    speed = op.speed;
    pow = op.pow;
    start = transform.position;
  }

  void Update()
  {
    transform.Translate( 0, speed * Time.deltaTime, 0 );
    if( Vector3.Distance( transform.position, start ) > range )
      PoolManagerUtility.Despawn( string.Empty, transform );
  }

  public void Destruction( Vector3 at )
  {
    if( hitFxPrefab != null )
      PoolManagerUtility.Spawn( "fx", hitFxPrefab, at, Quaternion.identity );
    PoolManagerUtility.Despawn( string.Empty, transform );
  }
}
