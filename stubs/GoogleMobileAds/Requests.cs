// Stand-in for the Google Mobile Ads Unity plug-in (legacy API): requests, sizes, positions, event args,
// and the MobileAds host/test switches: AdsAvailable (false: every load fails with "No fill") and
// SkipVideos (true: the viewer closes a rewarded video early, unrewarded).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GoogleMobileAds
{
	internal static class Marker {}
}

namespace GoogleMobileAds.Api
{
	public static class MobileAds
	{
		public static bool AdsAvailable = true;
		public static bool SkipVideos;

		static MobileAds() { Host.OnReset += () => { AdsAvailable = true; SkipVideos = false; }; }

		// Answers a load on a later frame: null when filled, else the failure message.
		internal static void Load( Action<string> done )
		{
			StandIns.Later.Run( () => done( AdsAvailable ? null : "No fill" ) );
		}
	}

	public enum Gender { Unknown, Male, Female }

	public enum AdPosition { Top, Bottom, TopLeft, TopRight, BottomLeft, BottomRight, Center }

	public class AdSize
	{
		public static readonly AdSize Banner = new AdSize( 320, 50 );
		public static readonly AdSize MediumRectangle = new AdSize( 300, 250 );
		public static readonly AdSize SmartBanner = new AdSize( -1, -2 ); // full width, automatic height

		public int Width { get; private set; }
		public int Height { get; private set; }

		public AdSize( int width, int height ) { Width = width; Height = height; }
	}

	public class AdRequest
	{
		public List<string> Keywords { get; private set; }
		public List<string> TestDevices { get; private set; }
		public Dictionary<string, string> Extras { get; private set; }
		public Gender? Gender { get; private set; }
		public bool? TagForChildDirectedTreatment { get; private set; }

		public class Builder
		{
			readonly AdRequest r = new AdRequest {
				Keywords = new List<string>(), TestDevices = new List<string>(), Extras = new Dictionary<string, string>() };

			public Builder AddKeyword( string keyword ) { r.Keywords.Add( keyword ); return this; }
			public Builder AddTestDevice( string deviceId ) { r.TestDevices.Add( deviceId ); return this; }
			public Builder SetGender( Gender gender ) { r.Gender = gender; return this; }
			public Builder TagForChildDirectedTreatment( bool tag ) { r.TagForChildDirectedTreatment = tag; return this; }
			public Builder AddExtra( string key, string value ) { r.Extras[key] = value; return this; }
			public AdRequest Build() { return r; }
		}
	}

	public class AdFailedToLoadEventArgs : EventArgs
	{
		public string Message { get; set; }
	}

	public class Reward : EventArgs
	{
		public string Type { get; set; }
		public double Amount { get; set; }
	}
}
