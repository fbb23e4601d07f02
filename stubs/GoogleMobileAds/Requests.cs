// Stand-in for the Google Mobile Ads Unity plug-in (legacy API): requests, sizes, positions, event args,
// and the MobileAds host/test switches: AdsAvailable (false: every load fails with "No fill") and
// SkipVideos (true: the viewer closes a rewarded video early, unrewarded).
using System;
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

	public enum Gender { Male }

	public enum AdPosition { Top, Bottom, Center }

	public class AdSize
	{
		public static readonly AdSize Banner = new AdSize( 320, 50 );
		public static readonly AdSize MediumRectangle = new AdSize( 300, 250 );

		public AdSize( int width, int height ) {}
	}

	public class AdRequest
	{
		public class Builder
		{
			public Builder AddKeyword( string keyword ) { return this; }
			public Builder SetGender( Gender gender ) { return this; }
			public Builder TagForChildDirectedTreatment( bool tag ) { return this; }
			public Builder AddExtra( string key, string value ) { return this; }
			public AdRequest Build() { return new AdRequest(); }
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
