// Not a stand-in itself: the frame hook the plug-in stand-ins (ads, Play Games, Unity Ads) use to answer
// "on a later frame", as their SDKs answer asynchronously. A hidden runner object is made on demand and
// remade after the host resets the scene (its pending answers are dropped with it).
using System;
using System.Collections;
using UnityEngine;

namespace StandIns
{
	internal class LaterRunner : MonoBehaviour {}

	internal static class Later
	{
		static LaterRunner runner;

		public static void Run( Action action, int frames = 1 )
		{
			if( !runner ) runner = new GameObject( "~PluginRunner" ).AddComponent<LaterRunner>();
			runner.StartCoroutine( Wait( action, frames ) );
		}

		static IEnumerator Wait( Action action, int frames )
		{
			for( int i = 0; i < frames; i++ ) yield return null;
			action();
		}
	}
}
