// Stand-in for Unity Ads (UnityEngine.Advertisements): ready from the frame after Initialize while the
// host/test switch Advertisement.AdsAvailable is true; Show answers Finished (Skipped while the switch SkipVideos
// is true) on a later frame, or Failed at once.
using System;
using StandIns;

namespace UnityEngine.Advertisements
{
	public enum ShowResult { Failed, Skipped, Finished }

	public class ShowOptions
	{
		public Action<ShowResult> resultCallback;
	}

	public static class Advertisement
	{
		static bool ready;

		public static bool AdsAvailable = true;
		public static bool SkipVideos;
		public static bool isInitialized { get; private set; }
		public static int ShowCount { get; private set; }

		static Advertisement() { Host.OnReset += () => { AdsAvailable = true; SkipVideos = false; isInitialized = ready = false; ShowCount = 0; }; }

		public static void Initialize( string gameId ) { Initialize( gameId, false ); }

		public static void Initialize( string gameId, bool testMode )
		{
			if( isInitialized ) return;
			isInitialized = true;
			Later.Run( () => ready = true );
		}

		public static bool IsReady() { return ready && AdsAvailable; }

		public static void Show( ShowOptions options ) { Show( null, options ); }

		public static void Show( string placementId, ShowOptions options )
		{
			Action<ShowResult> cb = options != null ? options.resultCallback : null;
			if( !IsReady() ) { if( cb != null ) cb( ShowResult.Failed ); return; }
			ShowCount++;
			Later.Run( () => { if( cb != null ) cb( SkipVideos ? ShowResult.Skipped : ShowResult.Finished ); } );
		}
	}
}
