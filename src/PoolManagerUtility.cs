using UnityEngine;
using System.Collections.Generic;

// The game's object pools by name ("" and "fx"): spawned instances are reused after Despawn.
public static class PoolManagerUtility
{
  // pool name -> prefab -> despawned instances ready for reuse
  static readonly Dictionary<string, Dictionary<GameObject, List<Transform>>> pools = new Dictionary<string, Dictionary<GameObject, List<Transform>>>();
  // every instance the pools made -> its prefab
  static readonly Dictionary<Transform, GameObject> prefabOf = new Dictionary<Transform, GameObject>();

  static List<Transform> FreeList( string pool, GameObject prefab )
  {
    Dictionary<GameObject, List<Transform>> byPrefab;
    if( !pools.TryGetValue( pool, out byPrefab ) )
    {
      byPrefab = new Dictionary<GameObject, List<Transform>>();
      pools[pool] = byPrefab;
    }
    List<Transform> list;
    if( !byPrefab.TryGetValue( prefab, out list ) )
    {
      list = new List<Transform>();
      byPrefab[prefab] = list;
    }
    return list;
  }

  public static Transform Spawn( string pool, GameObject prefab )
  {
    return Spawn( pool, prefab, prefab.transform.position, prefab.transform.rotation, null );
  }

  public static Transform Spawn( string pool, GameObject prefab, Vector3 pos, Quaternion rot )
  {
    return Spawn( pool, prefab, pos, rot, null );
  }

  public static Transform Spawn( string pool, GameObject prefab, string parentName )
  {
    GameObject parent = GameObject.Find( parentName );
    return Spawn( pool, prefab, prefab.transform.position, prefab.transform.rotation, parent ? parent.transform : null );
  }

  public static Transform Spawn( string pool, GameObject prefab, Vector3 pos, Quaternion rot, Transform parent )
  {
    List<Transform> free = FreeList( pool, prefab );
    Transform t = null;
    while( free.Count > 0 && t == null )
    {
      Transform c = free[free.Count - 1];
      free.RemoveAt( free.Count - 1 );
      // Instances destroyed meanwhile (a scene reset) or started again by other code are dropped.
      if( c && !c.gameObject.activeSelf )
        t = c;
    }
    if( t == null )
    {
      DropDestroyed();
      t = Object.Instantiate( prefab ).transform;
      t.gameObject.name = prefab.name;
      prefabOf[t] = prefab;
    }
    if( parent )
      t.SetParent( parent );
    t.position = pos;
    t.rotation = rot;
    t.gameObject.SetActive( true );
    return t;
  }

  public static void Despawn( string pool, Transform t )
  {
    Despawn( pool, t, false );
  }

  // Both callers pass false for the flag, and no call shows what true would ask for.
  public static void Despawn( string pool, Transform t, bool flag )
  {
    if( !t )
      return;
    t.gameObject.SetActive( false );
    GameObject prefab;
    // Objects the pools did not make (placed by the scene) are only deactivated.
    if( prefabOf.TryGetValue( t, out prefab ) )
    {
      List<Transform> free = FreeList( pool, prefab );
      if( !free.Contains( t ) )
        free.Add( t );
    }
  }

  static void DropDestroyed()
  {
    List<Transform> dead = new List<Transform>();
    foreach( Transform t in prefabOf.Keys )
    {
      if( !t )
        dead.Add( t );
    }
    foreach( Transform t in dead )
      prefabOf.Remove( t );
    foreach( Dictionary<GameObject, List<Transform>> byPrefab in pools.Values )
      foreach( List<Transform> free in byPrefab.Values )
        free.RemoveAll( t => !t );
  }
}
