using UnityEngine;

// An enemy bullet: flies along its local up, which EnemyManager turns toward the player (AngleToTarget2D),
// hits the player, and goes back to the pool.
public class EnemyBulletManager : MonoBehaviour
{
  public int pow;
  public float speed;
  public GameObject hitFxPrefab;
  public string hitFxName;
  public float range = 20f;

  public void Init( BossFire fire )
  {
    speed = fire.speed;
    pow = fire.pow;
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
