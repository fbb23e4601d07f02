/*
 * Plays looping music on one object made at first use. It switches clips by fading gain to zero,
 * swapping the clip, then fading gain back up. A separate level fades toward a set volume. Both
 * fades run on unscaled time, so they continue while the game is paused.
 */
using UnityEngine;

// The game's music player: one looping music source made on demand, with fades.
public static class MusicManager
{
  public static float masterVolume = 1f;

  static AudioSource source;
  static Fader fader;
  static AudioClip current;

  static void Prepare()
  {
    // A destroyed music object counts as missing, so a new one is made and current is cleared so
    // the next play starts fresh.
    if( !source )
    {
      GameObject go = new GameObject( "MusicManager" );
      source = go.AddComponent<AudioSource>();
      source.loop = true;
      fader = go.AddComponent<Fader>();
      current = null;
    }
  }

  public static void play( AudioClip clip, float fadeOut, float fadeIn )
  {
    Prepare();
    // Asking for the clip already set does nothing, so the music does not restart.
    if( clip == current )
      return;
    current = clip;
    fader.Switch( clip, fadeOut, fadeIn );
  }

  public static void setVolume( float volume, float fadeTime )
  {
    Prepare();
    fader.FadeLevel( volume, fadeTime );
  }

  // Runs the fades on the music object; source.volume = level * masterVolume * gain.
  class Fader : MonoBehaviour
  {
    AudioClip next;
    bool switching;
    bool fadingIn;
    float fadeOutTime, fadeInTime;
    float gain = 1f;
    float level = 1f, levelFrom = 1f, levelTo = 1f, levelTime, levelElapsed;

    public void Switch( AudioClip clip, float fadeOut, float fadeIn )
    {
      next = clip;
      fadeOutTime = fadeOut;
      fadeInTime = fadeIn;
      switching = true;
      fadingIn = false;
      // Nothing is playing yet, or no fade-out asked: switch at once.
      if( source.clip == null || fadeOut <= 0 )
        gain = 0;
      Step( 0 );
    }

    public void FadeLevel( float to, float time )
    {
      levelFrom = level;
      levelTo = to;
      levelTime = time;
      levelElapsed = 0;
      Step( 0 );
    }

    void Update()
    {
      Step( Time.unscaledDeltaTime );
    }

    void Step( float dt )
    {
      if( switching )
      {
        if( gain > 0 )
          gain = fadeOutTime > 0 ? Mathf.Max( 0, gain - dt / fadeOutTime ) : 0;
        if( gain <= 0 )
        {
          switching = false;
          source.Stop();
          source.clip = next;
          if( next != null )
            source.Play();
          fadingIn = true;
        }
      }
      else if( fadingIn )
      {
        gain = fadeInTime > 0 ? Mathf.Min( 1, gain + dt / fadeInTime ) : 1;
        fadingIn = gain < 1;
      }
      if( level != levelTo )
      {
        levelElapsed += dt;
        // Linear from levelFrom to levelTo over levelTime; a zero time or a finished one jumps
        // straight to levelTo.
        level = levelTime > 0 && levelElapsed < levelTime ? levelFrom + ( levelTo - levelFrom ) * levelElapsed / levelTime : levelTo;
      }
      source.volume = level * masterVolume * gain;
    }
  }
}
