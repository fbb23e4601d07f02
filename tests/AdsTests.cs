/*
 * Drives AdmobHandler and GoogleTestGUI through whole scenes: each test builds GameObjects,
 * advances the scene with Host.RunSeconds, Host.RunFrame or Host.RunFrames, and then checks the ad
 * objects, the log, GUI labels and buttons, and saved files. AdsTests reads AdmobHandler's private
 * ad fields by reflection, so the field names there are part of what these tests depend on.
 * GoogleTestGUITests clicks screen coordinates with Host.Click and reads back GUI.labels and
 * GUI.buttons, so the GUI layout decides where presses land. Several tests change static settings
 * such as MobileAds.AdsAvailable, the PlayGamesPlatform flags or an environment variable.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using GoogleMobileAds.Api;
using GooglePlayGames;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class AdsTests : SceneTest
{
    /// <summary>
    /// The renvoRio object handed out through GameObjectProvider; it starts inactive so the no-ads
    /// test can see banner calls switch it on and off.
    /// </summary>
    GameObject renvo;

    // The first scene's objects that ads rest on; the handler is added last, as in the start.
    AdmobHandler Scene(int banner, bool admob = true)
    {
        new GameObject("StartFlag").AddComponent<StartFlag>();
        var data = new GameObject("DataClass").AddComponent<DataClass>();
        data.DataInit();
        // banner picks the ad mode the tests rely on: 0 loads and shows real banners, 1 shows the
        // renvoRio panel instead, and 2 shows neither, as Admob_NoAdsPlayersGetRenvoRioOrNothing
        // traces.
        data.userData.banner = banner;
        new GameObject("SettingData").AddComponent<SettingData>();
        // The one prefab given to PrefabProvider is a dialog whose Dialogue.msgText is a Text on
        // the same object; the no-fill test reads the message from there.
        var dlg = Host.NewPrefab("dlg");
        dlg.AddComponent<Dialogue>().msgText = dlg.AddComponent<Text>();
        Make<PrefabProvider>(new GameObject("PrefabProvider"), p => p.prefabs = new[] { dlg });
        renvo = new GameObject("renvoRio");
        renvo.SetActive(false);
        Make<RenvoRioUI>(renvo, r => { r.googleIcon = new GameObject("g"); r.iosIcon = new GameObject("i"); });
        Make<GameObjectProvider>(new GameObject("GameObjectProvider"), p => p.objects = new[] { renvo });
        return admob ? new GameObject("AdmobHandler").AddComponent<AdmobHandler>() : null;
    }

    /// <summary>
    /// Reads a non-public instance field of the current AdmobHandler.Instance by name. GetField
    /// gives null for a name that does not exist, so renaming a field in AdmobHandler makes these
    /// helpers throw a NullReferenceException rather than fail an assertion.
    /// </summary>
    static T Ad<T>(string field) =>
        (T)typeof(AdmobHandler).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(AdmobHandler.Instance);

    static BannerView Top => Ad<BannerView>("bannerView");
    static BannerView Bottom => Ad<BannerView>("bannerBottomView");
    static BannerView Rect => Ad<BannerView>("bannerRectangleView");
    static InterstitialAd Inter => Ad<InterstitialAd>("interstitial");
    /// <summary>
    /// The reward video is read from the RewardBasedVideoAd singleton rather than from a handler
    /// field.
    /// </summary>
    static RewardBasedVideoAd Video => RewardBasedVideoAd.Instance;

    [Fact]
    public void Admob_PreloadsApartThenShowsBannersAndRewardVideo()
    {
        var ads = Scene(0);
        // Ad loads are spread over time: at 0.1 s only the gift interstitial exists, and each
        // further 0.3 s adds, in order, the top banner, the bottom banner, the rectangle and then
        // the reward video, each loaded but not visible.
        Host.RunSeconds(0.1f);
        var got = new List<(int, bool)>();
        // Asking for the reward video before it has loaded calls back at once with (0, false).
        ads.ShowRewardVideo((t, ok) => got.Add((t, ok)));
        Assert.Equal((0, false), got.Single());
        got.Clear();
        Assert.NotNull(Ad<InterstitialAd>("interstitialGift"));
        Assert.Null(Top);
        Host.RunSeconds(0.3f);
        Assert.True(Top.Loaded && !Top.Visible);
        Assert.Null(Bottom);
        Host.RunSeconds(0.3f);
        Assert.True(Bottom.Loaded && !Bottom.Visible);
        Assert.Null(Rect);
        Host.RunSeconds(0.3f);
        Assert.True(Rect.Loaded && !Rect.Visible);
        Assert.False(Video.IsLoaded());
        Host.RunSeconds(0.3f);
        Assert.True(Video.IsLoaded() && ads.CheckInterstitialGift());

        ads.ShowBanner();
        Assert.True(Top.Visible && !Bottom.Visible);
        ads.ShowBannerBottom();
        Assert.True(!Top.Visible && Bottom.Visible);
        ads.HideAllBanner();
        Assert.False(Top.Visible || Bottom.Visible);

        ads.ShowRewardVideo((t, ok) => got.Add((t, ok)));
        // Showing is deferred: nothing has shown 0.15 s after the request, so up to five more
        // frames are run until ShowCount moves.
        Host.RunSeconds(0.15f);
        Assert.Equal(0, Video.ShowCount);
        for (int i = 0; i < 5 && Video.ShowCount == 0; i++) Host.RunFrame();
        Assert.True(Video.Showing);
        // Music is muted while the video shows. The reward callback (1, true) arrives between 0.45
        // and 0.55 s after the video closes, and by then music is back at 1 and a new video is
        // loaded.
        Assert.Equal(0f, Music.volume);
        Host.RunFrame();
        Assert.False(Video.Showing);
        Host.RunSeconds(0.45f);
        Assert.Empty(got);
        Host.RunSeconds(0.1f);
        Assert.Equal(new[] { (1, true) }, got);
        Assert.Equal(1f, Music.volume);
        Assert.True(Video.IsLoaded());
        Assert.Equal(1, Video.ShowCount);
    }

    [Fact]
    public void Admob_OnlyOneHandlerAndOnlyAfterTheFirstScene()
    {
        var first = Scene(0);
        // A second handler in the same scene is destroyed within one frame, and the first one
        // stays the instance.
        var copy = new GameObject("AdmobHandler").AddComponent<AdmobHandler>();
        Host.RunFrame();
        // This uses copy == null rather than Assert.Null because the destroyed component is still
        // a live reference, and only the overloaded == of UnityEngine.Object reports it as null.
        Assert.True(copy == null);
        Assert.Same(first, AdmobHandler.Instance);

        Host.Reset();
        // isStart is static, so it is set here explicitly. With it false and nothing else in the
        // scene, both the lone handler and the instance are gone within 1.5 s.
        StartFlag.isStart = false;
        var lone = new GameObject("AdmobHandler").AddComponent<AdmobHandler>();
        Host.RunSeconds(1.5f);
        Assert.True(lone == null && AdmobHandler.Instance == null);
    }

    [Fact]
    public void Admob_NoAdsPlayersGetRenvoRioOrNothing()
    {
        var ads = Scene(1);
        // With banner 1 no top or bottom banner is ever created and no interstitial is requested,
        // yet CheckInterstitialGift still reports true.
        Host.RunSeconds(1.5f);
        Assert.Null(Top);
        Assert.Null(Bottom);
        Assert.True(ads.CheckInterstitialGift());
        ads.RequestInterstitial();
        Assert.Null(Inter);

        ads.ShowBanner();
        ads.ShowBannerBottom();
        // ShowBanner and ShowBannerBottom both show the renvoRio panel, seen after one frame.
        // HideAllBanner hides it again without a frame.
        Host.RunFrame();
        Assert.True(renvo.activeSelf);
        Assert.Null(Top);
        Assert.Null(Bottom);
        ads.HideAllBanner();
        Assert.False(renvo.activeSelf);

        // Changing banner to 2 after start takes effect on the next call: ShowBanner then shows
        // neither the panel nor a banner.
        DataClass.Instance.userData.banner = 2;
        ads.ShowBanner();
        Assert.False(renvo.activeSelf);
        Assert.Null(Top);
    }

    [Fact]
    public void Admob_InterstitialLoadsOnceAndShowsEveryThirdPlay()
    {
        var ads = Scene(0);
        Host.RunSeconds(1.5f);
        // A second request while the first load is pending keeps the same object and logs the
        // loading line. After one frame the ad is loaded, and a third request still keeps it. Both
        // log lines are matched exactly.
        ads.RequestInterstitial();
        var first = Inter;
        ads.RequestInterstitial();
        Assert.Same(first, Inter);
        Assert.Contains("loadeing Inter....", Host.Logs);
        Host.RunFrame();
        ads.RequestInterstitial();
        Assert.Same(first, Inter);
        Assert.Contains("Interstitial Is Loaded!", Host.Logs);

        // PlayCount 4 shows nothing and PlayCount 6 shows the interstitial.
        DataClass.Instance.gameData.PlayCount = 4;
        ads.ShowInterstitial();
        Assert.Equal(0, first.ShowCount);
        DataClass.Instance.gameData.PlayCount = 6;
        SettingData.Instance.musicVolume = 0.4f;
        // Music.volume is 0 while an ad shows and 1 after it closes, even though musicVolume is
        // 0.4. Once musicVolume is 0, showing the gift leaves Music.volume at 0.
        ads.ShowInterstitial();
        Assert.True(first.Showing);
        Assert.Equal(0f, Music.volume);
        Host.RunFrame();
        Assert.False(first.Showing);
        Assert.Equal(1f, Music.volume);

        SettingData.Instance.musicVolume = 0;
        ads.ShowInterstitialGift();
        Host.RunFrame();
        Assert.Equal(1, Ad<InterstitialAd>("interstitialGift").ShowCount);
        Assert.Equal(0f, Music.volume);
        // The gift that has just shown is not reported ready again after the frame that closes it.
        Assert.False(ads.CheckInterstitialGift());
    }

    [Fact]
    public void Admob_NoFillGivesDialogAndNoRewardThenLoadsOnRetry()
    {
        var ads = Scene(0);
        // With AdsAvailable false every load in the start sequence fails. No gift is ready,
        // showing one opens the dialog with the no-video message, and the reward callback is
        // called at once with (0, false).
        MobileAds.AdsAvailable = false;
        Host.RunSeconds(1.5f);
        Assert.False(ads.CheckInterstitialGift());
        ads.ShowInterstitialGift();
        Assert.Equal("No video is available right now.", UnityEngine.Object.FindObjectOfType<Dialogue>().msgText.text);
        var got = new List<(int, bool)>();
        ads.ShowRewardVideo((t, ok) => got.Add((t, ok)));
        Assert.Equal(new[] { (0, false) }, got);

        MobileAds.AdsAvailable = true;
        // Once ads are available again, one explicit request each and a single frame are enough to
        // load both.
        ads.RequestInterstitialGift();
        ads.RequestRewardVideo();
        Host.RunFrame();
        Assert.True(ads.CheckInterstitialGift() && Video.IsLoaded());
    }

    [Fact]
    public void Admob_RectangleNativeViewAndDestroy()
    {
        var ads = Scene(0);
        Host.RunFrame();
        // ShowBanner works even one frame after start: it loads the top banner and shows it by the
        // next frame, and ShowBannerBottom then hides the top one.
        ads.ShowBanner();
        Host.RunFrame();
        Assert.True(Top.Loaded && Top.Visible);
        ads.ShowBannerBottom();
        Host.RunFrame();
        Assert.True(Bottom.Loaded && Bottom.Visible && !Top.Visible);
        // The first ShowBannerRectangle only loads the rectangle; the second call shows it.
        ads.ShowBannerRectangle();
        var rect = Rect;
        Host.RunFrame();
        Assert.True(rect.Loaded && !rect.Visible);
        ads.ShowBannerRectangle();
        Assert.True(rect.Visible);
        ads.HideBannerRectangle();
        Assert.False(rect.Visible);

        // The native express view is visible as soon as it has loaded, without a separate show
        // call.
        ads.RequestNativeExpressAdView();
        var native = Ad<NativeExpressAdView>("nativeExpressAdView");
        Host.RunFrame();
        Assert.True(native.Visible);
        ads.NativeAdViewHide();
        Assert.False(native.Visible);
        ads.NativeAdViewShow();
        Assert.True(native.Visible);
        ads.NativeAdViewDestroy();
        Assert.True(native.Destroyed);

        Host.RunSeconds(1f);
        // DestroyBanner destroys both the top and bottom banners and leaves the top one hidden.
        // Both are captured first because the getters read the handler's current fields.
        ads.ShowBanner();
        var (top, bottom) = (Top, Bottom);
        ads.DestroyBanner();
        Assert.True(top.Destroyed && bottom.Destroyed && !top.Visible);
    }
}

public class GoogleTestGUITests : SceneTest
{
    /// <summary>
    /// Folder under persistentDataPath where a save lands as a .bin file with a .meta file beside
    /// it.
    /// </summary>
    static readonly string SaveDir = Path.Combine(Application.persistentDataPath, "savedgames");

    // Centre of the auth button, and of the n-th button in the column under it (1080x1920 screen).
    static void Press(int n = -1)
    {
        // For example, Press(2), the save button, clicks (540, 903.2), and Press() clicks (540,
        // 288). The frame after the click lets the GUI react before the caller looks.
        Host.Click(540, n < 0 ? 288 : 499.2f + n * 202);
        Host.RunFrame();
    }

    static string Shown(int frames)
    {
        // Single throws unless exactly one label was drawn, so each check also proves the GUI
        // shows one status line.
        Host.RunFrames(frames);
        return GUI.labels.Single();
    }

    [Fact]
    public void GoogleTestGUI_SignsInSavesLoadsAndSignsOut()
    {
        // The save folder is cleared first so that exactly one .bin file exists after saving.
        if (Directory.Exists(SaveDir)) Directory.Delete(SaveDir, true);
        // The player name for sign-in comes from this variable; the finally block clears it so
        // other tests do not inherit it.
        Environment.SetEnvironmentVariable("PLAY_GAMES_PLAYER", "Kim");
        try
        {
            new GameObject("gui").AddComponent<GoogleTestGUI>();
            Assert.Equal("Ready.", Shown(1));
            Assert.IsType<PlayGamesPlatform>(Social.Active);
            Assert.Equal(new[] { "Authenticate" }, GUI.buttons);
            Press();
            // Authentication takes one frame with no buttons drawn; then the welcome line and the
            // seven signed-in buttons appear.
            Assert.Equal("Authenticating...", Shown(1));
            Assert.Empty(GUI.buttons);
            Assert.Equal("Welcome Kim", Shown(1));
            // Press(n) indexes this column from the top: 0 is L, 1 is A, 2 is save and 3 is load.
            // Press() with no index hits the top spot, which signs out once signed in.
            Assert.Equal(new[] { "L", "A", "save", "load", "Up A", "Up L", "Sign Out" }, GUI.buttons);

            Press(0);
            Press(1);
            Assert.Equal(1, PlayGamesPlatform.LeaderboardUIShown);
            Assert.Equal(1, PlayGamesPlatform.AchievementsUIShown);
            Press(2);
            // Saving needs several frames. The .bin file holds the saved text, and the .meta file
            // holds a description line followed by 1.
            Assert.Equal("writing of saved game", Shown(4));
            var bin = Directory.GetFiles(SaveDir, "*.bin").Single();
            Assert.Equal("테스트 화이팅!", File.ReadAllText(bin));
            var meta = File.ReadAllLines(Path.ChangeExtension(bin, ".meta"));
            Assert.StartsWith("Saved game at ", meta[0]);
            Assert.Equal("1", meta[1]);

            Press(3);
            Assert.Equal("테스트 화이팅!", Shown(4));
            Press();
            Assert.Equal("Signing out.", Shown(1));
            Assert.Equal(new[] { "Authenticate" }, GUI.buttons);
        }
        finally { Environment.SetEnvironmentVariable("PLAY_GAMES_PLAYER", null); }
    }

    [Fact]
    public void GoogleTestGUI_RefusedSignInAndCancelledSlot()
    {
        new GameObject("gui").AddComponent<GoogleTestGUI>();
        // Refusal is switched on after the GUI is created but before the button is pressed.
        // Failing takes two frames and leaves only the Authenticate button.
        PlayGamesPlatform.SetSignInRefused(true);
        Host.RunFrame();
        Press();
        Assert.Equal("Authentication failed.", Shown(2));
        Assert.Equal(new[] { "Authenticate" }, GUI.buttons);

        PlayGamesPlatform.SetSignInRefused(false);
        // With sign-in allowed and the slot picker cancelled, signing in and then pressing save
        // shows the UI error line.
        PlayGamesPlatform.SetSelectUICancelled(true);
        Press();
        Host.RunFrames(2);
        Press(2);
        Assert.Equal("Save Game UI error", Shown(2));
    }
}
