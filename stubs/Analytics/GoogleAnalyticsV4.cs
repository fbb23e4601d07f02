// Stand-in for the Google Analytics v4 Unity plug-in component: events are logged and kept, not sent.
using System.Collections.Generic;
using UnityEngine;

public class GoogleAnalyticsV4 : MonoBehaviour
{
	public readonly List<string> Events = new List<string>();

	public void LogEvent( string eventCategory, string eventAction, string eventLabel, long value )
	{
		string e = eventCategory + "/" + eventAction + "/" + eventLabel + "/" + value;
		Events.Add( e );
		Debug.Log( "GA: " + e );
	}
}
