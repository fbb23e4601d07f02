/*
 * Finds scene UI objects by name in the inspector list and switches them on or off; a missing name
 * logs an error and the switch does nothing.
 */
using UnityEngine;

// The scene's named UI objects (inspector list): started, quit, killed and found by name.
public class GameObjectProvider : MonoBehaviour
{
  public static GameObjectProvider Instance;

  public GameObject[] objects;

  void Awake()
  {
    Instance = this;
  }

  public GameObject GetObject( string name )
  {
    // Linear scan; with duplicate names the first in the list wins, and destroyed entries are
    // skipped.
    for( int i = 0; i < objects.Length; i++ )
    {
      if( objects[i] && objects[i].name == name )
        return objects[i];
    }
    Debug.LogError( "GameObjectProvider: no object " + name );
    return null;
  }

  public void StartupObject( string name )
  {
    GameObject go = GetObject( name );
    if( go )
      go.SetActive( true );
  }

  public void QuitObject( string name )
  {
    QuitObject( GetObject( name ) );
  }

  public void QuitObject( GameObject go )
  {
    if( go )
      go.SetActive( false );
  }

  public void KillObject( GameObject go )
  {
    Destroy( go );
  }
}
