using UnityEngine;
using System.Collections.Generic;

// Keeps the live enemies of a run; bosses are the objects tagged "boss".
public class EnemyControl : MonoBehaviour
{
  public static EnemyControl Instance;

  readonly List<Transform> enemies = new List<Transform>();

  void Awake()
  {
    Instance = this;
  }

  public void AddEnemy( Transform t )
  {
    if( !enemies.Contains( t ) )
      enemies.Add( t );
  }

  public void AddBoss( Transform t )
  {
    t.gameObject.tag = "boss";
    AddEnemy( t );
  }

  public void RemoveEnemy( Transform t )
  {
    enemies.Remove( t );
    PoolManagerUtility.Despawn( string.Empty, t );
  }

  public Transform FindNearBoss( Vector3 from )
  {
    Transform near = null;
    float best = float.MaxValue;
    foreach( GameObject boss in GameObject.FindGameObjectsWithTag( "boss" ) )
    {
      if( !boss.activeInHierarchy )
        continue;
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
    {
      enemies.Remove( boss.transform );
      Destroy( boss );
    }
  }
}
