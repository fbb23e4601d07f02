using UnityEngine;
using System.Collections.Generic;

// The scene's named UI objects (inspector list): started, quit, killed and found by name.
public class GameObjectProvider : MonoBehaviour
{
  public static GameObjectProvider Instance;

  public GameObject[] objects;

  // Objects started from PrefabProvider because the list had none of that name.
  readonly List<GameObject> made = new List<GameObject>();

  void Awake()
  {
    Instance = this;
  }

  GameObject Find( string name )
  {
    for( int i = 0; i < objects.Length; i++ )
    {
      if( objects[i] && objects[i].name == name )
        return objects[i];
    }
    made.RemoveAll( go => !go );
    return made.Find( go => go.name == name );
  }

  public GameObject GetObject( string name )
  {
    GameObject go = Find( name );
    if( go == null )
      Debug.LogError( "GameObjectProvider: no object " + name );
    return go;
  }

  public void StartupObject( string name )
  {
    GameObject go = Find( name );
    if( go == null )
    {
      go = PrefabProvider.Instance.InstancePrefab( name, null, (GameObject)null );
      if( go == null )
        return;
      made.Add( go );
    }
    go.SetActive( true );
  }

  public void QuitObject( string name )
  {
    QuitObject( Find( name ) );
  }

  public void QuitObject( GameObject go )
  {
    if( go )
      go.SetActive( false );
  }

  public void KillObject( GameObject go )
  {
    made.Remove( go );
    Destroy( go );
  }
}
