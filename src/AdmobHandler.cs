/*
 * A Unity singleton that wraps Google Mobile Ads to drive top, bottom and centred rectangle
 * banners, two interstitials and a rewarded video. Start runs SequenceAd, which requests the ads
 * 0.3 s apart. The top and bottom banners and the main interstitial skip their requests when
 * userData.banner is non-zero, and the other requests do not check it. The loadingInter,
 * loadingInterGift and loadingReward flags block duplicate loads, and the load and fail callbacks
 * clear them. For the reward flow, ShowRewardVideo stores a callback, WaitVideo shows the video,
 * the Rewarded event marks success, and Closed reloads the video and reports the result after 0.5
 * s.
 */
using UnityEngine;
using System;
using System.Collections;
using GoogleMobileAds;
using GoogleMobileAds.Api;

public class AdmobHandler : MonoBehaviour {
	#region # # Singleton
	/// <summary>
	/// Holds the first instance that passes Awake; later copies destroy themselves.
	/// </summary>
	public static AdmobHandler Instance;
    private BannerView bannerView;
    private BannerView bannerBottomView;
    private BannerView bannerRectangleView;
    private InterstitialAd interstitial;
    private InterstitialAd interstitialGift;
    /// <summary>
    /// Set to the shared RewardBasedVideoAd.Instance by RequestRewardVideo and cleared to null when
    /// a video starts.
    /// </summary>
    private RewardBasedVideoAd rewardVideo;

    /// <summary>
    /// Reset when a video starts, set by the Rewarded event, and read by CheckRewardSuccess 0.5 s
    /// after the video closes.
    /// </summary>
    private bool rewardSuccess;
    private bool loadingInter;
    private bool loadingInterGift;
    private bool loadingReward;
    /// <summary>
    /// The first argument is 0 when no video was loaded and 1 after a video closed; the second
    /// argument tells whether a reward was granted.
    /// </summary>
    private Action<int, bool> rewardAction;
    /// <summary>
    /// True during WaitVideo's 0.2 s delay, so repeated ShowRewardVideo calls do not start a second
    /// coroutine.
    /// </summary>
    private bool isProcessing;
    /// <summary>
    /// True from ShowRewardVideo until the video closes, and RequestRewardVideo refuses to load
    /// while it is set.
    /// </summary>
    private bool rewardVideoOpen;

    private NativeExpressAdView nativeExpressAdView;

    /// <summary>
    /// A duplicate is destroyed. When StartFlag.isStart is false the object is also destroyed and
    /// Instance stays null, so callers must test Instance.
    /// </summary>
    void Awake() {
        if (Instance != null) {
			Destroy (this.gameObject);
			return;
		} else {
            if(!StartFlag.isStart) {
                Destroy(this.gameObject);
            } else {
                Instance = this;
            }
		}
	}
	#endregion
	
	// Use this for initialization
	void Start () {

        PreloadingBanner();
    }

    // 배남1
    public void PreloadingBanner()
    {
        StartCoroutine(SequenceAd());
    }

    /// <summary>
    /// The delays space out the requests: the gift interstitial loads first and the rewarded video
    /// is requested about 1.2 s later.
    /// </summary>
    IEnumerator SequenceAd()
    {
        RequestInterstitialGift();
        yield return new WaitForSeconds(0.3f);

        RequestBanner();
        yield return new WaitForSeconds(0.3f);
        RequestBannerBottom();
        yield return new WaitForSeconds(0.3f);
        RequestRectangleBanner();
        yield return new WaitForSeconds(0.3f);
        RequestRewardVideo();
    }
 
    /// <summary>
    /// The reward events belong to the shared RewardBasedVideoAd.Instance rather than to this
    /// object, so they are subscribed here and removed in OnDisable, which keeps a disabled handler
    /// from receiving them.
    /// </summary>
    void OnEnable() {
        RewardBasedVideoAd.Instance.OnAdLoaded += HandleRewardBasedVideoLoaded;
        RewardBasedVideoAd.Instance.OnAdFailedToLoad += HandleRewardBasedVideoFailedToLoad;
        RewardBasedVideoAd.Instance.OnAdOpening += HandleRewardBasedVideoOpened;
        RewardBasedVideoAd.Instance.OnAdStarted += HandleRewardBasedVideoStarted;
        RewardBasedVideoAd.Instance.OnAdRewarded += HandleRewardBasedVideoRewarded;
        RewardBasedVideoAd.Instance.OnAdClosed += HandleRewardBasedVideoClosed;
        RewardBasedVideoAd.Instance.OnAdLeavingApplication += HandleRewardBasedVideoLeftApplication;
    }

    void OnDisable() {
        RewardBasedVideoAd.Instance.OnAdLoaded -= HandleRewardBasedVideoLoaded;
        RewardBasedVideoAd.Instance.OnAdFailedToLoad -= HandleRewardBasedVideoFailedToLoad;
        RewardBasedVideoAd.Instance.OnAdOpening -= HandleRewardBasedVideoOpened;
        RewardBasedVideoAd.Instance.OnAdStarted -= HandleRewardBasedVideoStarted;
        RewardBasedVideoAd.Instance.OnAdRewarded -= HandleRewardBasedVideoRewarded;
        RewardBasedVideoAd.Instance.OnAdClosed -= HandleRewardBasedVideoClosed;
        RewardBasedVideoAd.Instance.OnAdLeavingApplication -= HandleRewardBasedVideoLeftApplication;
    }
	
	// Update is called once per frame
	void Update () {}

    /// <summary>
    /// Used by the banners and interstitials; the rewarded video builds a plain request without
    /// these extras.
    /// </summary>
    public AdRequest CreateAdRequest()
    {
        return new AdRequest.Builder()
            .AddKeyword("game")
            .SetGender(Gender.Male)
            .TagForChildDirectedTreatment(true)
            .AddExtra("color_bg", "9B30FF")
            .Build();
    }
    // 배너를 요청합니다.
    public void RequestBanner(bool isShow = false)
    {
        // With isShow false the banner loads hidden and ShowBanner reveals it later. If ad removal
        // returns early, bannerView stays null, so ShowBanner calls this method again and it
        // returns again.
        Debug.Log("RequestBanner : " + isShow);
        //광고제거 아이템 구매시 배너 보여 주지 않기
        if (DataClass.Instance && DataClass.Instance.userData.banner != 0)
        {
            //광고 제거 아이템 구매한 사용자.
            return;
        }

        string adUnitId = "YOUR_TOP_BANNER_AD_UNIT_ID";

        // Create a 320x50 banner at the top of the screen.
        bannerView = new BannerView(adUnitId, AdSize.Banner, AdPosition.Top);

        // Load a banner ad.
        bannerView.LoadAd(CreateAdRequest());

        if (!isShow)
        {
            bannerView.Hide();
        }

		Debug.Log ("RequestBanner - LoadAd");

    }

    public void RequestBannerBottom(bool isShow = false)
    {
        // Mirrors RequestBanner for the bottom slot and follows the same ad-removal rule.
        Debug.Log("RequestBannerBottom : " + isShow);
        //광고제거 아이템 구매시 배너 보여 주지 않기
        if (DataClass.Instance && DataClass.Instance.userData.banner != 0)
        {
            //광고 제거 아이템 구매한 사용자.
            return;
        }

        string adUnitId = "YOUR_BOTTOM_BANNER_AD_UNIT_ID";

        // Create a 320x50 banner at the bottom of the screen.
        bannerBottomView = new BannerView(adUnitId, AdSize.Banner, AdPosition.Bottom);

        // Load a banner ad.
        bannerBottomView.LoadAd(CreateAdRequest());

        if (!isShow)
        {
            bannerBottomView.Hide();
        }

        Debug.Log("RequestBannerBottom - LoadAd");

    }

    // 배너를 요청합니다.
    public void RequestRectangleBanner()
    {
        // Unlike the top and bottom banners there is no ad-removal check, and the view is always
        // created hidden.
        string adUnitId = "YOUR_TOP_BANNER_AD_UNIT_ID";

        // Create a medium rectangle banner at the center of the screen.
        bannerRectangleView = new BannerView(adUnitId, AdSize.MediumRectangle, AdPosition.Center);

        // Load a banner ad.
        bannerRectangleView.LoadAd(CreateAdRequest());

        bannerRectangleView.Hide();

        Debug.Log("RequestRectangleBanner");
    }

    /// <summary>
    /// Nulling the fields makes the next ShowBanner or ShowBannerBottom create a fresh view; the
    /// rectangle banner is left alone.
    /// </summary>
    public void DestroyBanner() {
		if (bannerView != null)
		{
			bannerView.Destroy();
			bannerView = null;
		}
        if (bannerBottomView!=null)
        {
            bannerBottomView.Destroy();
            bannerBottomView = null;
        }
    }
    /// <summary>
    /// A banner value of exactly 1 shows a "renvoRio" object in place of an ad. Any other
    /// non-zero value also blocks RequestBanner, so only an already loaded bannerView can still
    /// appear.
    /// </summary>
    public void ShowBanner()
    {
        Debug.Log("ShowBanner");
        if(DataClass.Instance && DataClass.Instance.userData.banner == 1)
        {
            GameObjectProvider.Instance.StartupObject("renvoRio");
        }
        else
        {
            // The bottom banner is hidden first, so only the top one is visible.
            if (bannerBottomView != null)
            {
                bannerBottomView.Hide();
            }

            if (bannerView == null)
            {
                RequestBanner(true);
            }
            else
            {
                Debug.Log("ShowBanner - Show");
                bannerView.Show();
            }
        }     
    }
    /// <summary>
    /// Mirror of ShowBanner that keeps only the bottom banner visible; ad removal is enforced only
    /// inside RequestBannerBottom.
    /// </summary>
    public void ShowBannerBottom()
    {
        Debug.Log("ShowBannerBottom");
        if (bannerView != null)
        {
            bannerView.Hide();
        }

        if (bannerBottomView == null)
        {
            RequestBannerBottom(true);
        }
        else
        {
            Debug.Log("ShowBannerBottom - Show");
            bannerBottomView.Show();
        }
    }
    /// <summary>
    /// When banner is 1 this undoes ShowBanner by quitting "renvoRio"; the rectangle banner is
    /// hidden separately by HideBannerRectangle.
    /// </summary>
    public void HideAllBanner() {

        if (DataClass.Instance && DataClass.Instance.userData.banner == 1)
        {
            GameObjectProvider.Instance.QuitObject("renvoRio");
        }
        else
        {
            if (bannerView != null)
            {
                bannerView.Hide();
            }
            if (bannerBottomView != null)
            {
                bannerBottomView.Hide();
            }
        }
	}
    //배너 큰
    public void ShowBannerRectangle()
    {
        // A newly requested rectangle view starts hidden, so it appears on a later call to this
        // method.
        if (bannerRectangleView == null)
        {
            RequestRectangleBanner();
        }

        else
        {
            Debug.Log("bannerRectangleView - Show");
            bannerRectangleView.Show();
        }
    }
    public void HideBannerRectangle()
    {
        if (bannerRectangleView != null)
        {
            Debug.Log("bannerRectangleView - Hide");
            bannerRectangleView.Hide();
        }
    }


    public void RequestInterstitial()
    {
        // Checked before the guards described below, so users with ad removal never create an
        // InterstitialAd.
        if (DataClass.Instance && DataClass.Instance.userData.banner != 0)
        {
            return;
        }

        // Three guards stop a reload: ad removal, an ad already loaded, or a load still in flight.
        // The load callbacks clear loadingInter.
        if (interstitial != null && interstitial.IsLoaded())
        {
            Debug.Log("Interstitial Is Loaded!");
            return;
        }
        if (loadingInter)
        {
            Debug.Log("loadeing Inter....");
            return;
        }
        string adUnitId = "YOUR_INTERSTITIAL_AD_UNIT_ID";

        // A new InterstitialAd is created on every request and its handlers are attached to that
        // new object; the previous one is destroyed first.
        if (interstitial != null)
        {
            interstitial.Destroy();
        }
        interstitial = new InterstitialAd(adUnitId);

        // Register for ad events.
        interstitial.OnAdLoaded += HandleInterstitialLoaded;
        interstitial.OnAdFailedToLoad += HandleInterstitialFailedToLoad;
        interstitial.OnAdOpening += HandleInterstitialOpened;
        interstitial.OnAdClosed += HandleInterstitialClosed;
        interstitial.OnAdLeavingApplication += HandleInterstitialLeftApplication;

        // The flag is set after LoadAd, and HandleInterstitialLoaded or
        // HandleInterstitialFailedToLoad clears it.
        interstitial.LoadAd(CreateAdRequest());
        loadingInter = true; //로딩중
        Debug.Log("RequestInterstitial");
    }
    /// <summary>
    /// Same pattern as RequestInterstitial with its own flag and load handlers, but without the
    /// ad-removal check; the open and close handlers are shared.
    /// </summary>
    public void RequestInterstitialGift()
    {

        if (interstitialGift != null && interstitialGift.IsLoaded())
        {
            return;
        }
        if (loadingInterGift)
        {
            Debug.Log("loading InterGift....");
            return;
        }
        string adUnitId = "YOUR_GIFT_INTERSTITIAL_AD_UNIT_ID";

        if (interstitialGift != null)
        {
            interstitialGift.Destroy();
        }
        interstitialGift = new InterstitialAd(adUnitId);

        // Register for ad events.
        interstitialGift.OnAdLoaded += HandleInterstitialGiftLoaded;
        interstitialGift.OnAdFailedToLoad += HandleInterstitialGiftFailedToLoad;
        interstitialGift.OnAdOpening += HandleInterstitialOpened;
        interstitialGift.OnAdClosed += HandleInterstitialClosed;
        interstitialGift.OnAdLeavingApplication += HandleInterstitialLeftApplication;

        interstitialGift.LoadAd(CreateAdRequest());
        loadingInterGift = true; //로딩중
        Debug.Log("RequestInterstitialGift");
    }

    /// <summary>
    /// The handlers for this shared ad are attached in OnEnable, not here.
    /// </summary>
    public void RequestRewardVideo()
    {
        if (rewardVideo != null && rewardVideo.IsLoaded())
        {
            return;
        }
        if (loadingReward)
        {
            Debug.Log("loading loadedRewad....");
            return;
        }
        if (rewardVideoOpen)
        {
            Debug.Log("watching video!");
            return;
        }
        string adUnitId = "YOUR_REWARDED_VIDEO_AD_UNIT_ID";

        rewardVideo = RewardBasedVideoAd.Instance;

        AdRequest request = new AdRequest.Builder().Build();
        rewardVideo.LoadAd(request, adUnitId);
        loadingReward = true; //로딩중
        Debug.Log("RequestRewardVideo");
    }

    /// <summary>
    /// Each call replaces the stored callback. When no video is loaded, the callback runs at once
    /// with (0, false), and a null handler is allowed.
    /// </summary>
    public void ShowRewardVideo(Action<int, bool> handler = null)
    {
        rewardAction = handler;

        Debug.Log("rewardVideo.IsLoad : " + (rewardVideo != null && rewardVideo.IsLoaded()));
        if (rewardVideo != null && rewardVideo.IsLoaded())
        {
            // A call made while WaitVideo is pending keeps the new callback but starts no second
            // show.
            if (!isProcessing)

            {
                rewardVideoOpen = true;
                StartCoroutine(WaitVideo());
            }
        }
        else
        {
            if (rewardAction != null)
            {
                rewardAction(0, false);
            }
        }
    }

    /// <summary>
    /// Waits 0.2 s before calling Show, with isProcessing set for the whole wait.
    /// </summary>
    IEnumerator WaitVideo()
    {
        isProcessing = true;
        yield return new WaitForSeconds(0.2f);
        rewardVideo.Show();
        isProcessing = false;
    }

    /// <summary>
    /// DataClass.Instance must exist, unlike in the request methods. The ad shows only when
    /// PlayCount is a multiple of 3: counts 3, 6 and 9 show it, 4 and 5 do not, and a count of 0
    /// also shows it.
    /// </summary>
    public void ShowInterstitial()
    {
        if (DataClass.Instance == null || DataClass.Instance.userData.banner != 0)
            return;

        if (interstitial != null && interstitial.IsLoaded())
        {
            if(DataClass.Instance.gameData.PlayCount % 3 == 0) {
                Debug.Log("ShowInterstitial");
                interstitial.Show();
            }
        }
        else
        {
            print("Interstitial is not ready yet");
        }
    }

    /// <summary>
    /// When no gift ad is ready, the "dlg" prefab is opened with the localized "noAds" text
    /// instead.
    /// </summary>
    public void ShowInterstitialGift()
    {

        if (interstitialGift != null && interstitialGift.IsLoaded())
        {
            interstitialGift.Show();
        }
        else
        {
            // The dialogue is parented under "UIAnchorOver" and is initialised with an empty title
            // and a single "ok" button.
            Dialogue dialogue = PrefabProvider.Instance.InstancePrefab("dlg", null, "UIAnchorOver").GetComponent<Dialogue>();
            dialogue.Init(string.Empty, null, Localization.Get("noAds"), Localization.Get("ok"), null, null, false, "pop_confirm", "cancle");
            print("Interstitial is not ready yet");
        }
    }

    /// <summary>
    /// Lets the UI check whether the gift ad is ready without showing it or opening the dialogue.
    /// </summary>
    public bool CheckInterstitialGift() {
        return (interstitialGift != null && interstitialGift.IsLoaded());
    }

    #region Interstitial callback handlers

    /// <summary>
    /// Clearing the flag on both load and failure lets a later RequestInterstitial retry after an
    /// error.
    /// </summary>
    public void HandleInterstitialLoaded(object sender, EventArgs args)
    {
        print("HandleInterstitialLoaded event received");
        loadingInter = false;
    }

    public void HandleInterstitialFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        print("HandleInterstitialFailedToLoad event received with message: " + args.Message);
        loadingInter = false;
    }

    public void HandleInterstitialGiftLoaded(object sender, EventArgs args)
    {
        print("HandleInterstitialLoaded event received");
        loadingInterGift = false;
    }

    public void HandleInterstitialGiftFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        print("HandleInterstitialFailedToLoad event received with message: " + args.Message);
        loadingInterGift = false;
    }

    /// <summary>
    /// Shared by both interstitials, so either one mutes the music while it is open.
    /// </summary>
    public void HandleInterstitialOpened(object sender, EventArgs args)
    {
        print("HandleInterstitialOpened event received");
		MusicManager.setVolume (0, 0);
    }

    /// <summary>
    /// Restores volume 1 unless the saved music volume is 0; this is the same rule used when the
    /// rewarded video closes.
    /// </summary>
    public void HandleInterstitialClosed(object sender, EventArgs args)
    {
        print("HandleInterstitialClosed event received");

		MusicManager.setVolume(SettingData.Instance.musicVolume == 0 ? 0 : 1, 0); 
    }

    public void HandleInterstitialLeftApplication(object sender, EventArgs args)
    {
        print("HandleInterstitialLeftApplication event received");

    }
    #endregion


    #region RewardBasedVideoAd callback handlers
    public void HandleRewardBasedVideoLoaded(object sender, EventArgs args)
    {
        print("HandleRewardBasedVideoLoaded event received");
        loadingReward = false;
    }

    public void HandleRewardBasedVideoFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        print("HandleRewardBasedVideoFailedToLoad event received with message: " + args.Message);
        loadingReward = false;
    }

    public void HandleRewardBasedVideoOpened(object sender, EventArgs args)
    {
        print("HandleRewardBasedVideoOpened event received");
    }

    public void HandleRewardBasedVideoStarted(object sender, EventArgs args)
    {
        print("HandleRewardBasedVideoStarted event received");
        // The reference is cleared so the next RequestRewardVideo does not take the IsLoaded
        // shortcut. Until a reload happens, ShowRewardVideo answers (0, false).
        rewardVideo = null;
        rewardSuccess = false;
		// Mutes the music for the video, and HandleRewardBasedVideoClosed restores it.
		MusicManager.setVolume (0, 0);
    }

    /// <summary>
    /// rewardVideoOpen is cleared before RequestRewardVideo, because that method returns early
    /// while the flag is set.
    /// </summary>
    public void HandleRewardBasedVideoClosed(object sender, EventArgs args)
    {
        print("HandleRewardBasedVideoClosed event received");
        rewardVideoOpen = false;

		RequestRewardVideo(); //닫힐때 다시 로드

		StartCoroutine (CheckRewardSuccess ());

		MusicManager.setVolume(SettingData.Instance.musicVolume == 0 ? 0 : 1, 0); 

    }

	/// <summary>
	/// The delay lets a Rewarded event that arrives after Closed still set rewardSuccess before it
	/// is reported.
	/// </summary>
	IEnumerator CheckRewardSuccess()
	{
		yield return new WaitForSeconds(0.5f);
		if (rewardAction != null)
		{
			rewardAction (1, rewardSuccess);
		}
	}

    /// <summary>
    /// The reward type and amount are only logged; callers learn only whether a reward occurred.
    /// </summary>
    public void HandleRewardBasedVideoRewarded(object sender, Reward args)
    {
        string type = args.Type;
        double amount = args.Amount;
        print("HandleRewardBasedVideoRewarded event received for " + amount.ToString() + " - " + type);
        rewardSuccess = true;
    }

    public void HandleRewardBasedVideoLeftApplication(object sender, EventArgs args)
    {
        print("HandleRewardBasedVideoLeftApplication event received");

    }

    public void HandleAdLoaded(object sender, EventArgs args)
    {
        print("HandleAdLoaded event received");
    }

    public void HandleAdFailedToLoad(object sender, GoogleMobileAds.Api.AdFailedToLoadEventArgs args)
    {
        print("HandleFailedToReceiveAd event received with message: "
                            + args.Message);
    }

    public void HandleAdOpened(object sender, EventArgs args)
    {
        print("HandleAdOpened event received");
    }

    public void HandleAdClosed(object sender, EventArgs args)
    {
        print("HandleAdClosed event received");
    }

    public void HandleAdLeftApplication(object sender, EventArgs args)
    {
        print("HandleAdLeftApplication event received");
    }

    #endregion
    #region # # # AdMob_NativeExpressAdView
    /// <summary>
    /// Show, Hide and Destroy dereference nativeExpressAdView, so this method must run first.
    /// NativeAdViewDestroy does not null the field.
    /// </summary>
    public void RequestNativeExpressAdView()
    {
        string adUnitId = "YOUR_NATIVE_EXPRESS_AD_UNIT_ID";

        // Create a 360x320 native express ad at the top of the screen.
        nativeExpressAdView = new NativeExpressAdView(adUnitId, new AdSize(360, 320), AdPosition.Top);

        nativeExpressAdView.LoadAd(new AdRequest.Builder().Build());

        nativeExpressAdView.OnAdLoaded += HandleOnAdLoaded;
        nativeExpressAdView.OnAdFailedToLoad += HandleOnAdFailedToLoad;
        nativeExpressAdView.OnAdOpening += HandleOnAdOpened;
        nativeExpressAdView.OnAdClosed += HandleOnAdClosed;
        nativeExpressAdView.OnAdLeavingApplication += HandleOnAdLeavingApplication;

    }
    public void NativeAdViewShow()
    {
        nativeExpressAdView.Show();
    }
    public void NativeAdViewHide()
    {
        nativeExpressAdView.Hide();
    }
    public void NativeAdViewDestroy()
    {
        nativeExpressAdView.Destroy();
    }

    public void HandleOnAdLoaded(object sender, EventArgs args)
    {
        MonoBehaviour.print("Ad loaded");
    }

    public void HandleOnAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        MonoBehaviour.print("Ad failed to load: " + args.Message);
    }

    public void HandleOnAdOpened(object sender, EventArgs args)
    {
        MonoBehaviour.print("Ad Opened");
    }

    public void HandleOnAdClosed(object sender, EventArgs args)
    {
        MonoBehaviour.print("Ad Closed");
    }

    public void HandleOnAdLeavingApplication(object sender, EventArgs args)
    {
        MonoBehaviour.print("Ad Leaving Application");
    }
    #endregion
}
