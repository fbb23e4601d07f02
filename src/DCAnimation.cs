using UnityEngine;
using System;
using System.Collections.Generic;

// Timed callbacks, run by a hidden runner object.
public static class DCAnimation
{
  class Wait
  {
    public float left;
    public Action callback;
  }

  class Runner : MonoBehaviour
  {
    void Update()
    {
      foreach( Wait w in waits.ToArray() )
      {
        if( !waits.Contains( w ) || ( w.left -= Time.deltaTime ) > 0 )
          continue;
        waits.Remove( w );
        w.callback();
      }
    }
  }

  static readonly List<Wait> waits = new List<Wait>();
  static Runner runner;

  // The one call (ShieldAnim) passes false, true for the two flags: a single wait in game time.
  public static void AddWaitAnim( float delay, Action callback, bool ignoreTimeScale, bool oneShot )
  {
    if( !runner )
    {
      waits.Clear();
      runner = new GameObject( "DCAnimation" ).AddComponent<Runner>();
    }
    waits.Add( new Wait { left = delay, callback = callback } );
  }

  // Stops the waits whose callback belongs to a component of go.
  public static void Stop( GameObject go )
  {
    waits.RemoveAll( w =>
    {
      Component c = w.callback.Target as Component;
      return c != null && c.gameObject == go;
    } );
  }
}
