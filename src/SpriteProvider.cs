using UnityEngine;

// The game's sprite list (filled in the inspector), looked up by name.
public class SpriteProvider : MonoBehaviour
{
  public static SpriteProvider Instance;

  public Sprite[] sprites;

  void Awake()
  {
    Instance = this;
  }

  public Sprite GetSprite( string name )
  {
    for( int i = 0; i < sprites.Length; i++ )
    {
      if( sprites[i] != null && sprites[i].name == name )
        return sprites[i];
    }
    Debug.LogError( "SpriteProvider: no sprite " + name );
    return null;
  }
}
