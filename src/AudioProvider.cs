using UnityEngine;

// The game's sound clip list (filled in the inspector), looked up by name.
public class AudioProvider : MonoBehaviour
{
  public static AudioProvider Instance;

  public AudioClip[] clips;

  void Awake()
  {
    Instance = this;
  }

  public AudioClip GetAudioClip( string name )
  {
    for( int i = 0; i < clips.Length; i++ )
    {
      if( clips[i] != null && clips[i].name == name )
        return clips[i];
    }
    Debug.LogError( "AudioProvider: no clip " + name );
    return null;
  }
}
