using UnityEngine;

// The game's prefab list (filled in the inspector), looked up by name and instantiated under a parent.
public class PrefabProvider : MonoBehaviour
{
  public static PrefabProvider Instance;

  public GameObject[] prefabs;

  void Awake()
  {
    Instance = this;
  }

  public GameObject GetPrefabObject( string name )
  {
    for( int i = 0; i < prefabs.Length; i++ )
    {
      if( prefabs[i] != null && prefabs[i].name == name )
        return prefabs[i];
    }
    Debug.LogError( "PrefabProvider: no prefab " + name );
    return null;
  }

  // data: callers pass null; kept for the call shape.
  public GameObject InstancePrefab( string name, object data, string anchorName )
  {
    return InstancePrefab( GetPrefabObject( name ), data, GameObject.Find( anchorName ) );
  }

  public GameObject InstancePrefab( string name, object data, GameObject parent )
  {
    return InstancePrefab( GetPrefabObject( name ), data, parent );
  }

  public GameObject InstancePrefab( GameObject prefab, object data, GameObject parent )
  {
    if( prefab == null )
      return null;
    GameObject go = Instantiate( prefab );
    go.name = prefab.name;
    if( parent != null )
      go.transform.SetParent( parent.transform );
    go.transform.localPosition = Vector3.zero;
    go.transform.localRotation = Quaternion.identity;
    go.transform.localScale = prefab.transform.localScale;
    return go;
  }
}
