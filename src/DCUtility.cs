using UnityEngine;

/// <summary>
/// Shared helpers: one-shot effect sounds and the stage's base damage.
/// </summary>
public static class DCUtility
{
  /// <summary>
  /// Plays the named clip from AudioProvider once at the origin, at the effect volume; an empty
  /// name, a muted effect volume or no AudioProvider plays nothing. Every caller passes false for
  /// the flag, and no call shows what true would ask for.
  /// </summary>
  public static void soundPopAtOrigin( string name, bool flag = false )
  {
    if ( string.IsNullOrEmpty( name ) ) return;
    float volume = SettingData.Instance != null ? SettingData.Instance.effectVolume : 1f;
    if ( volume <= 0 || AudioProvider.Instance == null ) return;

    AudioClip clip = AudioProvider.Instance.GetAudioClip( name );
    if ( clip != null ) AudioSource.PlayClipAtPoint( clip, Vector3.zero, volume );
  }

  public static int GetBaseDamage( int stage )
  {
    return AppData.Instance.stageData[ stage ].baseDamage;
  }
}
