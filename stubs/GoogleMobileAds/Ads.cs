// Stand-in for the Google Mobile Ads Unity plug-in (legacy API): BannerView, NativeExpressAdView,
// InterstitialAd and RewardBasedVideoAd. Loads and closes are answered on a later frame; nothing is paid for.
using System;
using UnityEngine;

#pragma warning disable 67 // OnAdLeavingApplication: nothing here leaves the application

namespace GoogleMobileAds.Api
{
	/// <summary>Banner-like view: shows itself once loaded unless hidden; Visible/Destroyed are readable by the host.</summary>
	public abstract class AdView
	{
		bool hidden;

		public bool Loaded { get; private set; }
		public bool Destroyed { get; private set; }
		public bool Visible { get { return Loaded && !hidden && !Destroyed; } }

		public event EventHandler<EventArgs> OnAdLoaded;
		public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
		public event EventHandler<EventArgs> OnAdOpening;
		public event EventHandler<EventArgs> OnAdClosed;
		public event EventHandler<EventArgs> OnAdLeavingApplication;

		public void LoadAd( AdRequest request )
		{
			MobileAds.Load( error => {
				if( Destroyed ) return;
				if( error != null ) { if( OnAdFailedToLoad != null ) OnAdFailedToLoad( this, new AdFailedToLoadEventArgs { Message = error } ); return; }
				Loaded = true;
				if( OnAdLoaded != null ) OnAdLoaded( this, EventArgs.Empty );
			} );
		}

		public void Show() { hidden = false; }
		public void Hide() { hidden = true; }
		public void Destroy() { Destroyed = true; }
	}

	public class BannerView : AdView
	{
		public BannerView( string adUnitId, AdSize adSize, AdPosition position ) {}
	}

	public class NativeExpressAdView : AdView
	{
		public NativeExpressAdView( string adUnitId, AdSize adSize, AdPosition position ) {}
	}

	/// <summary>Full-screen ad: Show (when loaded) opens it, it closes on a later frame and must be loaded again.</summary>
	public abstract class FullScreenAd
	{
		protected bool loaded;

		public bool Showing { get; protected set; }
		public int ShowCount { get; protected set; }

		public event EventHandler<EventArgs> OnAdLoaded;
		public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
		public event EventHandler<EventArgs> OnAdOpening;
		public event EventHandler<EventArgs> OnAdClosed;
		public event EventHandler<EventArgs> OnAdLeavingApplication;

		protected void Load()
		{
			MobileAds.Load( error => {
				if( error != null ) { if( OnAdFailedToLoad != null ) OnAdFailedToLoad( this, new AdFailedToLoadEventArgs { Message = error } ); return; }
				loaded = true;
				if( OnAdLoaded != null ) OnAdLoaded( this, EventArgs.Empty );
			} );
		}

		public bool IsLoaded() { return loaded; }

		// started runs right after OnAdOpening; closing runs on the later frame, just before OnAdClosed.
		protected void Open( Action started, Action closing )
		{
			if( !loaded || Showing ) return;
			loaded = false;
			Showing = true;
			ShowCount++;
			if( OnAdOpening != null ) OnAdOpening( this, EventArgs.Empty );
			if( started != null ) started();
			StandIns.Later.Run( () => {
				Showing = false;
				if( closing != null ) closing();
				if( OnAdClosed != null ) OnAdClosed( this, EventArgs.Empty );
			} );
		}
	}

	public class InterstitialAd : FullScreenAd
	{
		public InterstitialAd( string adUnitId ) {}

		public void LoadAd( AdRequest request ) { Load(); }

		public void Show() { Open( null, null ); }

		public void Destroy() {}
	}

	/// <summary>The one rewarded video: Show (when loaded) opens and starts it; on a later frame it rewards 1 "coin" (unless MobileAds.SkipVideos) and closes.</summary>
	public class RewardBasedVideoAd : FullScreenAd
	{
		static readonly RewardBasedVideoAd instance = new RewardBasedVideoAd();

		public static RewardBasedVideoAd Instance { get { return instance; } }

		public event EventHandler<EventArgs> OnAdStarted;
		public event EventHandler<Reward> OnAdRewarded;

		RewardBasedVideoAd() { Host.OnReset += () => { loaded = false; Showing = false; ShowCount = 0; }; }

		public void LoadAd( AdRequest request, string adUnitId ) { Load(); }

		public void Show()
		{
			Open( () => { if( OnAdStarted != null ) OnAdStarted( this, EventArgs.Empty ); },
				() => { if( !MobileAds.SkipVideos && OnAdRewarded != null ) OnAdRewarded( this, new Reward { Type = "coin", Amount = 1 } ); } );
		}
	}
}
