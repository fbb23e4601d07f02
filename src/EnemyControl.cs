/*
 * Tracks bosses by the "boss" tag: finds the nearest one to a point or destroys them all; other
 * enemies go back to the default pool.
 */
using UnityEngine;

// The run's enemies: bosses are the objects tagged "boss".
public class EnemyControl : MonoBehaviour
{
  public static EnemyControl Instance;

  void Awake()
  {
    Instance = this;
  }

  public void RemoveEnemy( Transform t )
  {
    PoolManagerUtility.Despawn( string.Empty, t );
  }

  public Transform FindNearBoss( Vector3 from )
  {
    // Null when no boss is tagged; on equal distance the first one found wins.
    Transform near = null;
    float best = float.MaxValue;
    foreach( GameObject boss in GameObject.FindGameObjectsWithTag( "boss" ) )
    {
      float d = Vector3.Distance( from, boss.transform.position );
      if( d < best )
      {
        best = d;
        near = boss.transform;
      }
    }
    return near;
  }

  public void BossDestruction()
  {
    foreach( GameObject boss in GameObject.FindGameObjectsWithTag( "boss" ) )
      Destroy( boss );
  }
}
