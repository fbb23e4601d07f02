using UnityEngine;
using System;
using System.Collections.Generic;

// Timed callbacks, run by a hidden runner object.
public static class DCAnimation
{
  class Wait
  {
    public float delay, left;
    public Action callback;
    public bool ignoreTimeScale, oneShot;
  }

  class Runner : MonoBehaviour
  {
    void Update()
    {
      foreach( Wait w in waits.ToArray() )
      {
        if( !waits.Contains( w ) )
          continue;
        // A callback on a destroyed object is dropped.
        UnityEngine.Object owner = w.callback.Target as UnityEngine.Object;
        if( w.callback.Target is UnityEngine.Object && !owner )
        {
          waits.Remove( w );
          continue;
        }
        w.left -= w.ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
        if( w.left > 0 )
          continue;
        if( w.oneShot )
          waits.Remove( w );
        else
          w.left += w.delay;
        w.callback();
      }
    }
  }

  static readonly List<Wait> waits = new List<Wait>();
  static Runner runner;

  // oneShot false repeats the callback every delay until Stop.
  public static void AddWaitAnim( float delay, Action callback, bool ignoreTimeScale, bool oneShot )
  {
    if( !runner )
    {
      waits.Clear();
      runner = new GameObject( "DCAnimation" ).AddComponent<Runner>();
    }
    waits.Add( new Wait { delay = delay, left = delay, callback = callback, ignoreTimeScale = ignoreTimeScale, oneShot = oneShot } );
  }

  // Stops the waits whose callback belongs to a component of go.
  public static void Stop( GameObject go )
  {
    waits.RemoveAll( w => ( w.callback.Target is Component c && c && c.gameObject == go ) || ( w.callback.Target is GameObject g && g == go ) );
  }
}
