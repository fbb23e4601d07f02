/*
 * Drives the menu screens through a simulated Unity host. Each test builds the persistent game
 * objects on a fresh starter save and wires one screen by hand with placeholder UI objects. It
 * then presses the screen's button handlers and checks the UI, user data, the XML save file,
 * analytics events and the PlayMaker state. Game creates the singletons and runs a frame before
 * any screen exists, and ad tests add the ad handlers only after the data is in place. Tests
 * disable and re-enable a screen to make it pick up changed data.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class MenuTests : SceneTest
{
    /// <summary>
    /// GameControl's state machine, with a title state that moves to main on PLAY; tests read its
    /// active state to see whether a game was started.
    /// </summary>
    PlayMakerFSM fsm;
    /// <summary>
    /// Analytics component on the game object; tests compare its recorded Events list against the
    /// expected event names.
    /// </summary>
    GoogleAnalyticsV4 ga;
    static UserData ud => DataClass.Instance.userData;
    static Text T() => new GameObject("text", typeof(RectTransform)).AddComponent<Text>();
    static GameObject Go(string name) => new GameObject(name);

    // The persistent objects of the first scene (example/Program.cs), on a fresh starter save.
    void Game(bool ads = false)
    {
        // Removing the save file and every pref makes startup write the starter save, so each test
        // begins with 10000 wings and buyPlaneData 0 and 1 set to 1.
        File.Delete(Path.Combine(Application.persistentDataPath, "savedata.xml"));
        PlayerPrefs.DeleteAll();
        Go("StartFlag").AddComponent<StartFlag>();
        Go("DataClass").AddComponent<DataClass>();
        Go("SaveDataManager").AddComponent<SaveDataManager>();
        Go("SettingData").AddComponent<SettingData>();
        Go("AppData").AddComponent<AppData>();
        Control();
        // Dialog prefabs are looked up by name; each one has its Text linked so tests can read the
        // message or the xN amount.
        Make<PrefabProvider>(Go("PrefabProvider"), p => p.prefabs = new[] {
            Prefab<Dialogue>("dlg", (d, t) => d.msgText = t), Prefab<DlgItemGet>("dlg-itemGet-flower", (d, t) => d.amountText = t),
            Prefab<DlgItemGet>("dlg-itemGet-shield", (d, t) => d.amountText = t), Prefab<DlgItemGet>("dlg-itemGet-resurrection", (d, t) => d.amountText = t) });
        Go("GameObjectProvider").AddComponent<GameObjectProvider>();
        // One frame lets the singletons run their start-up before anything reads ud.
        Host.RunFrame();
        if (!ads) return;
        // banner 0 is set before the ad handlers start; the shop test later sets 2 for a player
        // who must not see the gift interstitial.
        ud.banner = 0;
        Go("AdmobHandler").AddComponent<AdmobHandler>();
        Go("UnityAdsHandler").AddComponent<UnityAdsHandler>();
        // The ad handlers get a second and a half of simulated time before the test uses them.
        Host.RunSeconds(1.5f);
    }

    void Control()
    {
        var game = Go("GameControl");
        fsm = game.AddComponent<PlayMakerFSM>();
        // PLAY is the only transition, so a test can tell a started game (main) from a refused one
        // (still title).
        fsm.Fsm.AddState("title").AddTransition("PLAY", "main");
        fsm.Fsm.AddState("main");
        ga = game.AddComponent<GoogleAnalyticsV4>();
        game.AddComponent<GameControl>();
        Host.RunFrame();
    }

    /// <summary>
    /// Builds a named prefab with a Text child and hands the added component and that text to link,
    /// which stores the text in one of the component's fields.
    /// </summary>
    static GameObject Prefab<C>(string name, Action<C, Text> link) where C : Component
    {
        var p = Host.NewPrefab(name);
        var t = T();
        t.transform.SetParent(p.transform);
        link(p.AddComponent<C>(), t);
        return p;
    }

    /// <summary>
    /// The message prefab carries an Image on the same object as its text; toast tests read it back
    /// through msg.img.
    /// </summary>
    static ToasterMessage Toaster() => Make<ToasterMessage>(Go("Toaster"), t => t.msgPrefab =
        Prefab<ImgMsgText>("msg", (m, txt) => { m.msgText = txt; m.img = txt.gameObject.AddComponent<Image>(); }));

    /// <summary>
    /// Reads an attribute straight from the file on disk, so an assertion proves the value was
    /// written, not just held in memory; Single throws if the element is missing or repeated.
    /// </summary>
    static string Saved(string element, string attr) =>
        XDocument.Load(Path.Combine(Application.persistentDataPath, "savedata.xml")).Descendants(element).Single().Attribute(attr).Value;

    static Dialogue Dlg() => Object.FindObjectOfType<Dialogue>();
    /// <summary>
    /// Null when no dialog is open, which is how tests assert that nothing was shown.
    /// </summary>
    static string Dialog() => Dlg()?.msgText.text;
    static void Ok() { Dlg().OnOk(); Host.RunFrame(); }
    /// <summary>
    /// Text of the dialog shown when no video can be played.
    /// </summary>
    const string NoAds = "No video is available right now.";
    static DlgItemGet ItemDialog() => Object.FindObjectOfType<DlgItemGet>();

    /// <summary>
    /// Eleven stage buttons make one page. Each button has the path anchor/Image-on, which Btn
    /// reads the shown sprite from, and its anchor is the parent the select mark moves under.
    /// </summary>
    static StageSelectUI StageScreen()
    {
        var btns = new Transform[11];
        for (int i = 0; i < 11; i++)
        {
            btns[i] = Go("btn" + i).transform;
            var anchor = new GameObject("anchor", typeof(DCLocalScaleAnim)).transform;
            anchor.SetParent(btns[i]);
            new GameObject("Image-on", typeof(Image)).transform.SetParent(anchor);
        }
        return Make<StageSelectUI>(Go("stageSelect"), s =>
        {
            s.btnAnchor = btns; s.normalSelectWidth = 100; s.finalSelectWidth = 140;
            s.selectMark = new GameObject("mark", typeof(RectTransform)).transform;
            s.handTab = Make<DCTab>(Go("hand"), t => t.tabs = new[] { Go("left"), Go("right") });
            s.stageNumText = T(); s.bonusCoinText = T(); s.clearTimeText = T(); s.scoreText = T();
            s.starObjs = new[] { Go("star1"), Go("star2"), Go("star3") };
        });
    }

    static Sprite Btn(StageSelectUI s, int i) => s.btnAnchor[i].Find("anchor/Image-on").GetComponent<Image>().sprite;
    static bool[] Active(IEnumerable<GameObject> gos) => gos.Select(g => g.activeSelf).ToArray();

    [Fact]
    public void StageSelect_ShowsTheSelectedStageAndPlaysIt()
    {
        Game();
        // Side type 1 is expected to show the second (right) tab of the hand control.
        SettingData.Instance.controlSideType = 1;
        // Laststage is a stage index. 13 lies on the page that starts at stage 11, so its button
        // is 13 - 11 = 2 and the label shows 3.
        ud.Laststage = 13;
        ud.stageData[11].On = 1; ud.stageData[11].play = 3;
        var st = ud.stageData[13];
        st.On = 1; st.play = 2; st.hour = 1; st.minute = 2; st.second = 5;
        ud.buyPlaneData[1].Plane = 12;

        var s = StageScreen();
        Assert.Same(s.btnAnchor[2].Find("anchor"), s.selectMark.parent);
        Assert.Equal("STAGE<size=60><color=yellow> 3</color></size>", s.stageNumText.text);
        Assert.Equal("+50", s.bonusCoinText.text);
        // With a nonzero hour the time reads h:mm:ss; the next test shows mm:ss when hour is 0.
        Assert.Equal("1:02:05", s.clearTimeText.text);
        Assert.Equal("0", s.scoreText.text);
        Assert.Equal(new[] { true, true, false }, Active(s.starObjs));
        // Button i shows stageOnSprite or stageOffSprite for stage 11 + i; the first four, stages
        // 11 to 14, are expected to be on.
        Assert.Equal(Enumerable.Range(0, 11).Select(i => i < 4 ? AppData.Instance.stageOnSprite[11 + i] : AppData.Instance.stageOffSprite[11 + i]),
            Enumerable.Range(0, 11).Select(i => Btn(s, i)));
        Assert.Equal(1, ud.stageData[12].On);
        Assert.Equal(1, SettingData.Instance.attendanceDay);
        Assert.Equal(new[] { false, true }, Active(s.handTab.tabs));

        // Selecting button 1 stores 11 + 1 = 12 in Laststage and moves the mark there.
        s.ButtonAct_Select(1);
        Assert.Equal(12, ud.Laststage);
        Assert.Same(s.btnAnchor[1].Find("anchor"), s.selectMark.parent);
        Assert.Equal(new[] { false, false, false }, Active(s.starObjs));

        s.ButtonAct_Select(2);
        var sprite = Btn(s, 2);
        // Playing stage 13 lowers buyPlaneData[1].Plane from 12 to 11 and saves it. Save elements
        // are numbered from one, so index 1 is buyplane2.
        s.ButtonAct_Play();
        Assert.Equal(11, ud.buyPlaneData[1].Plane);
        Assert.Equal("11", Saved("buyplane2", "plane"));
        Assert.Equal(13, DataClass.Instance.gameData.GameStage);
        Assert.Equal(1, DataClass.Instance.gameData.PlayCount);
        Assert.NotSame(sprite, AppData.Instance.stageOnSprite[13]);
        Assert.Equal("main", fsm.ActiveStateName);
        Assert.Equal(new[] { "stage/play/stage2-3/1" }, ga.Events);
    }

    [Fact]
    public void StageSelect_PageChange_LockedStage_PlaneValues_TimeAndBonusRules()
    {
        Game();
        var toaster = Toaster();
        // The locked-stage toast looks up its icon by the name icon-warning.
        Make<SpriteProvider>(Go("SpriteProvider"), p => p.sprites = new[] { new Sprite { name = "icon-warning" } });
        ud.Laststage = 13;
        ud.stageData[3].On = 1; ud.stageData[3].play = 1; ud.stageData[3].minute = 3; ud.stageData[3].second = 7; ud.stageData[3].score = 900;
        var s = StageScreen();

        // Setting Laststage to 15 is expected to leave the mark on button 2, while 3 switches to
        // the first page and moves the mark to button 3.
        ud.Laststage = 15;
        Assert.Same(s.btnAnchor[2].Find("anchor"), s.selectMark.parent);
        ud.Laststage = 3;
        Assert.Same(s.btnAnchor[3].Find("anchor"), s.selectMark.parent);
        // With hour 0 the shorter mm:ss form is used, so 3 minutes 7 seconds reads 03:07.
        Assert.Equal("03:07", s.clearTimeText.text);
        Assert.Equal("+5", s.bonusCoinText.text);
        Assert.Equal("900", s.scoreText.text);
        Assert.Same(AppData.Instance.stageOffSprite[0], Btn(s, 0));
        Assert.Same(AppData.Instance.stageOnSprite[3], Btn(s, 3));
        Assert.Same(AppData.Instance.stageOnSprite[4], Btn(s, 4));
        Assert.Same(AppData.Instance.stageOffSprite[5], Btn(s, 5));

        // A Plane value of 10 stays 10 when playing, unlike the 12 that dropped to 11 in the
        // previous test.
        ud.buyPlaneData[1].Plane = 10;
        s.ButtonAct_Play();
        Assert.Equal(10, ud.buyPlaneData[1].Plane);

        // Starting in title lets the test see that a locked stage never sends PLAY.
        fsm.Fsm.Start("title");
        // Stage 0 shows the off sprite above; playing it must only raise the toast.
        s.ButtonAct_Select(0);
        s.ButtonAct_Play();
        var msg = toaster.GetComponentInChildren<ImgMsgText>();
        Assert.Equal("This stage is locked.", msg.msgText.text);
        Assert.Equal("icon-warning", msg.img.sprite.name);
        Assert.Equal("title", fsm.ActiveStateName);
        // Still 1, because only the earlier play of stage 3 counted.
        Assert.Equal(1, DataClass.Instance.gameData.PlayCount);
    }

    [Fact]
    public void StageSelect_StartLoad_LoadsTheLevelFeedingTheGauge()
    {
        // The gauge starts full. The expected values are 1 for the first frame, then 0, then steps
        // of 0.3 up to 0.9 while the level loads.
        var gauge = Go("gauge").AddComponent<Image>();
        gauge.fillAmount = 1;
        Make<SceneTransition>(Go("SceneTransition"), t => t.gauge = gauge);
        // This test builds only the SceneTransition gauge, without the game singletons.
        var s = Go("stageSelect").AddComponent<StageSelectUI>();
        s.StartCoroutine(s.StartLoad(2));
        var seen = new List<double>();
        // Values are rounded to two places so the float steps compare exactly.
        for (int i = 0; i < 20; i++) { Host.RunFrame(); seen.Add(Math.Round(gauge.fillAmount, 2)); }
        Assert.Equal(new[] { 1, 0, 0.3, 0.6, 0.9 }, seen.Distinct());
        Assert.Equal(2, Application.loadedLevel);
    }

    /// <summary>
    /// Six ship buttons, each under its own RectTransform whose anchoredPosition.x the screen sets;
    /// the select mark is moved under the chosen button.
    /// </summary>
    static SelectPlaneUI PlaneScreen()
    {
        var anim = new Animator[6];
        for (int i = 0; i < 6; i++)
        {
            anim[i] = Go("btn" + i).AddComponent<Animator>();
            anim[i].transform.SetParent(new GameObject("pos" + i, typeof(RectTransform)).transform);
        }
        return Make<SelectPlaneUI>(Go("selectPlane"), s =>
        {
            s.startX = 10; s.smallInterval = 100; s.bigInterval = 180;
            s.selectMark = Go("mark").transform; s.btnAnimator = anim;
            s.lockMark = Enumerable.Range(0, 6).Select(i => Go("lock" + i)).ToArray();
        });
    }

    static float[] Xs(SelectPlaneUI s) => s.btnAnimator.Select(a => ((RectTransform)a.transform.parent).anchoredPosition.x).ToArray();
    static string[] States(SelectPlaneUI s) => s.btnAnimator.Select(a => a.currentState).ToArray();

    [Fact]
    public void SelectPlane_ShowsTheShipAndSwitchesTabs()
    {
        Game();
        ud.Lastship = 3;
        var s = PlaneScreen();
        Assert.Equal(new[] { "off", "off", "on", "off", "off", "off" }, States(s));
        // Ship 3 selects button 2. The selected button gets bigInterval on both sides and the
        // others smallInterval: 10, +100 = 110, +180 = 290, +180 = 470, +100 = 570, +100 = 670.
        Assert.Equal(new float[] { 10, 110, 290, 470, 570, 670 }, Xs(s));
        Assert.Same(s.btnAnimator[2].transform, s.selectMark.parent);
        // lockMark[i] follows buyPlaneData[i + 1].Plane; buyPlaneData[1] is 1 on the starter save,
        // so the first mark is hidden.
        Assert.Equal(new[] { false, true, true, true, true, true }, Active(s.lockMark));

        // Ship 5 moves the big gaps around button 4: 10, 110, 210, 310, +180 = 490, +180 = 670.
        // The new button also fades in over 0.3 seconds.
        s.ButtonAct_Tab(5);
        Assert.Equal((5, 0.3f), (ud.Lastship, s.btnAnimator[4].crossFadeDuration));
        Assert.Equal(new[] { "off", "off", "off", "off", "on", "off" }, States(s));
        Assert.Equal(new float[] { 10, 110, 210, 310, 490, 670 }, Xs(s));
        Assert.Same(s.btnAnimator[4].transform, s.selectMark.parent);

        ud.buyPlaneData[4].Plane = 1;
        // Buying a ship updates its lock mark without the screen being re-opened.
        Assert.False(s.lockMark[3].activeSelf);
    }

    [Fact]
    public void SelectPlane_FirstShipOffset_SameTab_HiddenPanel_OwnershipOnlyAtOne()
    {
        Game();
        var s = PlaneScreen();
        // The starter ship 1 selects the first button, which sits at 20 instead of startX 10.
        Assert.Equal(20f, Xs(s)[0]);
        // Counts the states already played so the next check can prove that pressing the current
        // tab plays none.
        int played = s.btnAnimator.Sum(a => a.playedStates.Count);
        s.ButtonAct_Tab(1);
        Assert.Equal(played, s.btnAnimator.Sum(a => a.playedStates.Count));

        ud.buyPlaneData[2].Plane = 1;
        Assert.False(s.lockMark[1].activeSelf);
        // Only the exact value 1 counts as owned; 11 shows the lock again.
        ud.buyPlaneData[2].Plane = 11;
        Assert.True(s.lockMark[1].activeSelf);
        // Once hidden, the screen no longer follows ownership changes.
        s.gameObject.SetActive(false);
        ud.buyPlaneData[2].Plane = 1;
        Assert.True(s.lockMark[1].activeSelf);
    }

    ShopUI ShopScreen(double minutesAgo)
    {
        // The last gift time is stored as a local-time string before the screen exists, so the
        // screen sees it when it opens.
        SettingData.Instance.lastShopInterstitalAd = DateTime.Now.AddMinutes(-minutesAgo).ToString();
        return Make<ShopUI>(Go("shop"), s =>
        {
            s.noAdsButton = Go("noAds"); s.restoreButton = Go("restore"); s.costObj = Go("cost");
            s.inAppPriceText = new[] { T(), T(), T(), T() };
            s.shopInterstitalTimeGauge = Go("gauge").AddComponent<Image>();
            s.timeMarkAnimator = Go("timeMark").AddComponent<Animator>();
            s.timeText = T();
        });
    }

    /// <summary>
    /// Reads AdmobHandler's private bannerView so tests can check whether the top banner is
    /// visible.
    /// </summary>
    static BannerView TopBanner() => (BannerView)typeof(AdmobHandler).GetField("bannerView", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(AdmobHandler.Instance);

    [Fact]
    public void ShopGift_WaitsHalfAnHourThenGivesThreeWingsAndTheGiftAd()
    {
        Game(ads: true);
        Make<PurchaseHandler>(Go("PurchaseHandler"), p => p.price = new[] { "$1", "$2", "$3", "$4" });
        // The banner is shown first so the test can see it hidden during the gift ad and shown
        // again afterwards.
        AdmobHandler.Instance.ShowBanner();
        AppData.Instance.banner = true;

        var s = ShopScreen(15);
        Assert.Equal(new[] { "$1", "$2", "$3", "$4" }, s.inAppPriceText.Select(t => t.text));
        Assert.False(s.noAdsButton.activeSelf);
        // 15 of the 30 minutes waited fills the gauge to about half.
        Assert.InRange(s.shopInterstitalTimeGauge.fillAmount, 0.49f, 0.51f);
        Host.RunFrame();
        Assert.Matches("^00:(15:00|14:59)$", s.timeText.text); // the saved time has whole seconds
        Assert.True(s.timeText.gameObject.activeSelf);
        Assert.False(s.costObj.activeSelf);

        // Before 30 minutes have passed, the gift button gives nothing.
        s.ButtonAct_GetInterstitalAd();
        Assert.Null(ItemDialog());

        // 31 minutes ago passes the wait; toggling the screen makes it read the new time.
        SettingData.Instance.lastShopInterstitalAd = DateTime.Now.AddMinutes(-31).ToString();
        s.gameObject.SetActive(false);
        s.gameObject.SetActive(true);
        Host.RunFrame();
        Assert.Equal(1f, s.shopInterstitalTimeGauge.fillAmount);
        Assert.Equal("active", s.timeMarkAnimator.currentState);
        Assert.True(s.costObj.activeSelf);
        Assert.False(s.timeText.gameObject.activeSelf);

        Assert.True(TopBanner().Visible);
        s.ButtonAct_GetInterstitalAd();
        Assert.False(TopBanner().Visible);
        // Taking the gift resets the wait to now and mirrors the time to PlayerPrefs.
        Assert.InRange((DateTime.Now - DateTime.Parse(SettingData.Instance.lastShopInterstitalAd)).TotalSeconds, 0, 2);
        Assert.Equal(SettingData.Instance.lastShopInterstitalAd, PlayerPrefs.GetString("lastShopInterstitalAd"));
        Assert.Equal("x3", ItemDialog().amountText.text);

        ItemDialog().Close();
        // 10000 starter wings plus 3 from the gift.
        Assert.Equal(10003, ud.Wing);
        Assert.Equal("10003", Saved("conf", "wing"));
        Assert.Equal(1, SettingData.Instance.PresentCount);
        // The interstitial opens between 0.15 and 0.25 seconds after the gift dialog closes, and
        // the banner is back once it has.
        Host.RunSeconds(0.15f);
        Assert.DoesNotContain("HandleInterstitialOpened event received", Host.Logs);
        Host.RunSeconds(0.1f);
        Assert.Contains("HandleInterstitialOpened event received", Host.Logs);
        Assert.True(TopBanner().Visible);
    }

    [Fact]
    public void ShopGift_NoGiftAdGivesTheNoAdsDialog_AdFreePlayersGetNoInterstitial()
    {
        // Set before Game so the ad handlers start with no ads available.
        MobileAds.AdsAvailable = false;
        Game(ads: true);
        Make<PurchaseHandler>(Go("PurchaseHandler"), p => p.price = new[] { "$1", "$2", "$3", "$4" });
        var s = ShopScreen(40);
        Assert.True(s.noAdsButton.activeSelf);
        s.ButtonAct_GetInterstitalAd();
        ItemDialog().Close();
        // With no ad to show, the no-video dialog appears once the gift dialog has closed.
        Host.RunSeconds(0.3f);
        Assert.Equal(NoAds, Dialog());

        Dlg().OnOk();
        // banner 2 marks an ad-free player. The second gift still pays 3 wings (10003 + 3 = 10006)
        // but shows neither an ad nor a dialog.
        ud.banner = 2;
        SettingData.Instance.lastShopInterstitalAd = DateTime.Now.AddMinutes(-40).ToString();
        s.gameObject.SetActive(false);
        s.gameObject.SetActive(true);
        s.ButtonAct_GetInterstitalAd();
        ItemDialog().Close();
        Host.RunSeconds(0.5f);
        Assert.Equal(10006, ud.Wing);
        Assert.Null(Dialog());
    }

    static DCCostControl Cost() => Make<DCCostControl>(Go("cost"), c => c.costText = T());

    /// <summary>
    /// Each price has its own DCCostControl, and the buy effect prefab is spawned at the matching
    /// fx position.
    /// </summary>
    static ProtectItemUI ProtectScreen() => Make<ProtectItemUI>(Go("protect"), p =>
    {
        p.sheildCostC = Cost(); p.resurrection1C = Cost(); p.resurrection10C = Cost();
        p.buyFxPrefab = Host.NewPrefab("fx-buy");
        p.buyShieldFxPos = Go("shieldFx").transform; p.buyShieldFxPos.position = new Vector3(1, 2, 0);
        p.buyResurrectionFxPos = Go("resFx").transform; p.buyResurrectionFxPos.position = new Vector3(3, 4, 0);
        p.timeShieldText = T(); p.timeResurrectionText = T();
        p.adShieldButton = Go("adShield").AddComponent<Button>(); p.adResurrectionButton = Go("adRes").AddComponent<Button>();
        p.costShieldObj = Go("costShield"); p.costResurrectionObj = Go("costRes");
    });

    [Fact]
    public void ProtectItems_BuyWithWingsOrWatchAds()
    {
        Game(ads: true);
        var count = Make<ProtectItemCountUI>(Go("count"), c => { c.shieldCountText = T(); c.resurrectionCountText = T(); });
        var p = ProtectScreen();
        // Prices are 100 wings for a shield, 200 for one resurrection and 1500 for ten.
        Assert.Equal(new[] { "100", "200", "1500" }, new[] { p.sheildCostC, p.resurrection1C, p.resurrection10C }.Select(c => c.costText.text));

        p.ButtonAct_buyShield();
        // 10000 starter wings minus 100 for the shield.
        Assert.Equal(9900, ud.Wing);
        Assert.Equal("1", count.shieldCountText.text);
        Assert.Equal("1", Saved("Player1", "shield"));
        // The buy effect appears at the shield's fx position.
        Assert.Equal(new Vector3(1, 2, 0), Object.FindObjectsOfType<Transform>().Single(t => t.name == "fx-buy").position);
        p.ButtonAct_buyResurrection1();
        p.ButtonAct_buyResurrection2();
        // 9900 - 200 - 1500 = 8200 wings, and resurrections go to 1 + 10 = 11.
        Assert.Equal(8200, ud.Wing);
        Assert.Equal("11", count.resurrectionCountText.text);
        Assert.Equal("11", Saved("Player1", "resurrection"));
        Assert.Equal(new[] { "item/buy/shield/1", "item/buy/resurrection/1", "item/buy/resurrection/10" }, ga.Events);

        // The reward runs under de-DE and is read back under en-US, so the stored cooldown time
        // has to parse in both cultures.
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        p.ButtonAct_AdsShield();
        Host.RunFrames(2);
        CultureInfo.CurrentCulture = new CultureInfo("en-US");
        // 1 bought plus 5 from the video makes 6.
        Assert.Equal("6", count.shieldCountText.text);
        Assert.Equal("6", Saved("Player1", "shield"));
        Assert.Equal("x5", ItemDialog().amountText.text);
        Assert.Equal(SettingData.Instance.lastShieldVideoAd, PlayerPrefs.GetString("lastShieldVideoAd"));
        Assert.False(p.adShieldButton.interactable);
        Assert.True(p.timeShieldText.gameObject.activeSelf);
        // A 10-minute cooldown starts after the reward.
        Assert.Equal("00:10:00", p.timeShieldText.text);
        ItemDialog().Close();

        p.ButtonAct_AdsResurrection();
        // Music is muted while the resurrection video plays and restored when it ends.
        Assert.Equal(0f, Music.volume);
        Host.RunSeconds(0.8f);
        Assert.Equal(1f, Music.volume);
        // 11 plus 1 from the video makes 12.
        Assert.Equal("12", count.resurrectionCountText.text);
        Assert.Equal("12", Saved("Player1", "resurrection"));
        Assert.Equal("x1", ItemDialog().amountText.text);
        // A new screen reads the saved cooldown and keeps the shield ad button disabled.
        var again = ProtectScreen();
        Host.RunFrame();
        Assert.False(again.adShieldButton.interactable);
        Assert.Matches("^00:(10:00|09:59)$", again.timeShieldText.text);
    }

    [Fact]
    public void ProtectItems_NotEnoughWing_Cooldown_Offline_NoAd()
    {
        // Both ad networks report no ads, so video requests end in the no-video dialog.
        Advertisement.AdsAvailable = false;
        MobileAds.AdsAvailable = false;
        Game(ads: true);
        var p = ProtectScreen();
        // 50 wings is below the 100 shield price: nothing is bought and a dialog opens instead.
        ud.Wing = 50;
        p.ButtonAct_buyShield();
        Assert.Equal(0, ud.Shield);
        Assert.Equal(50, ud.Wing);
        // Cancelling the dialog keeps the protect screen open.
        Dlg().OnCancel(); Host.RunFrame();
        Assert.True(p.gameObject.activeSelf);
        // Ten resurrections cost 1500 wings; confirming that dialog closes the protect screen.
        p.ButtonAct_buyResurrection2();
        Ok();
        Assert.False(p.gameObject.activeSelf);
        // Nothing was bought, so no analytics event was sent.
        Assert.Empty(ga.Events);

        p.gameObject.SetActive(true);
        // Offline, the network dialog is shown instead of a video request.
        Application.internetReachability = NetworkReachability.NotReachable;
        p.ButtonAct_AdsShield();
        Assert.Equal("No network connection.\nPlease check your connection.", Dialog());
        Ok();

        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        p.ButtonAct_AdsShield();
        Assert.Equal(NoAds, Dialog());
        Ok();
        p.ButtonAct_AdsResurrection();
        Assert.Equal(NoAds, Dialog());
        // The music is not muted when no video can play.
        Assert.Equal(1f, Music.volume);
        Ok();

        // A shield video 5 minutes ago, stored in invariant culture and read under de-DE, keeps
        // the 10-minute cooldown running.
        SettingData.Instance.lastShieldVideoAd = DateTime.Now.AddMinutes(-5).ToString(CultureInfo.InvariantCulture);
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        p.gameObject.SetActive(false);
        p.gameObject.SetActive(true);
        Host.RunSeconds(1.1f);
        Assert.False(p.adShieldButton.interactable);
        p.ButtonAct_AdsShield();
        // While the cooldown runs, pressing the shield ad gives no dialog and no item.
        Assert.Null(Dialog());
        Assert.Equal(0, ud.Shield);
    }

    [Fact]
    public void ProtectItems_SkippedVideosGiveNoItemAndNoCooldown()
    {
        // Both networks report skipped videos.
        Advertisement.SkipVideos = MobileAds.SkipVideos = true;
        Game(ads: true);
        var p = ProtectScreen();
        p.ButtonAct_AdsShield();
        p.ButtonAct_AdsResurrection();
        Host.RunSeconds(1.1f);
        // Each network showed one video, but a skipped video yields no item, no dialog and no
        // cooldown.
        Assert.Equal((1, 1), (Advertisement.ShowCount, RewardBasedVideoAd.Instance.ShowCount));
        Assert.Equal((0, 0), (ud.Shield, ud.Resurrection));
        Assert.Null(ItemDialog());
        Assert.True(p.adShieldButton.interactable && p.adResurrectionButton.interactable);
    }

    [Fact]
    public void Pause_StopsTheGameAndResumesIt()
    {
        Game();
        var pc = Go("PlayerControl").AddComponent<PlayerControl>();
        var clip = new AudioClip { name = "player_laser" };
        Make<AudioProvider>(Go("AudioProvider"), a => a.clips = new[] { clip });
        var laser = Go("Laser");
        var audio = laser.AddComponent<AudioSource>();
        laser.AddComponent<Curver>();
        audio.Play();
        // twoTouchTime is private, so it is set by reflection to prove the pause clears it.
        var touch = typeof(PlayerControl).GetField("twoTouchTime", BindingFlags.NonPublic | BindingFlags.Instance);
        touch.SetValue(pc, 3f);

        // Enabling PauseUI pauses the game: time stops, the exit menu is flagged, the laser sound
        // stops and the touch timer drops to 0.
        var pause = Make<PauseUI>(Go("pause"), _ => { });
        Assert.Equal(0f, Time.timeScale);
        Assert.True(GameControl.Instance.exitMenuIsPop);
        Assert.False(audio.isPlaying);
        Assert.Equal(0f, touch.GetValue(pc));

        // Disabling the pause screen undoes each of these, including restarting the laser sound.
        pause.gameObject.SetActive(false);
        Assert.Equal(1f, Time.timeScale);
        Assert.False(GameControl.Instance.exitMenuIsPop);
        Assert.True(audio.isPlaying);
    }

    [Fact]
    public void Messages_ToastShowsImageTextAndSound_DelayedOneHandsItOn()
    {
        // Messages need only the GameObjectProvider and AudioProvider, not the whole game.
        Go("GameObjectProvider").AddComponent<GameObjectProvider>();
        var clip = new AudioClip { name = "pop" };
        Make<AudioProvider>(Go("AudioProvider"), a => a.clips = new[] { clip });
        var toaster = Toaster();
        var spr = new Sprite { name = "icon", rect = new Rect(0, 0, 64, 32) };
        // The image size is taken from the sprite rect, 64 by 32.
        toaster.SetImageMessage(spr, "hello", "pop");
        var msg = Object.FindObjectOfType<ImgMsgText>();
        Assert.Same(toaster.transform, msg.transform.parent);
        Assert.Same(spr, msg.img.sprite);
        Assert.Equal(new Vector2(64, 32), msg.img.rectTransform.sizeDelta);
        Assert.Equal("hello", msg.msgText.text);
        // The sound name pop picks the matching clip, which plays on a single AudioSource.
        Assert.Single(Object.FindObjectsOfType<AudioSource>(), a => a.clip == clip);

        var later = Go("later").AddComponent<ImgMsgTextDelayed>();
        // After 1 second the delayed message shows its text through the toaster and destroys
        // itself; at 0.9 seconds the first toast still shows.
        later.Init(1f, spr, "later", "");
        Host.RunSeconds(0.9f);
        Assert.Equal("hello", Object.FindObjectOfType<ImgMsgText>().msgText.text);
        Host.RunSeconds(0.2f);
        Assert.Equal("later", Object.FindObjectOfType<ImgMsgText>().msgText.text);
        // A destroyed Unity object compares equal to null.
        Assert.True(later == null);
    }

    [Fact]
    public void Messages_EmptySoundIsSilent_DelayWhilePausedCountsOnlyInRealTime()
    {
        Go("GameObjectProvider").AddComponent<GameObjectProvider>();
        Make<AudioProvider>(Go("AudioProvider"), a => a.clips = new[] { new AudioClip { name = "pop" } });
        var toaster = Toaster();
        // An empty sound name plays nothing, so no AudioSource exists.
        toaster.SetImageMessage(null, "quiet", "");
        Assert.Empty(Object.FindObjectsOfType<AudioSource>());

        // With timeScale 0 a game-time delay never runs out; only the message whose last argument
        // is true counts real time.
        Time.timeScale = 0;
        Host.RunSeconds(1f);
        var game = Go("game").AddComponent<ImgMsgTextDelayed>();
        game.Init(1f, null, "game", "");
        var real = Go("real").AddComponent<ImgMsgTextDelayed>();
        real.Init(1f, null, "real", "", true);
        Host.RunSeconds(0.9f);
        Assert.False(real == null);
        Host.RunSeconds(0.3f);
        Assert.Equal("real", Object.FindObjectOfType<ImgMsgText>().msgText.text);
        Assert.True(real == null);
        Assert.False(game == null);
    }

    [Fact]
    public void MenuButton_SendsItsEventToTheGameFsm()
    {
        // Only the state machine is needed for the button test.
        Control();
        var go = Go("playButton");
        var button = go.AddComponent<Button>();
        Make<ButtonToMainEvent>(go, b => b.eventName = "PLAY");
        button.onClick.Invoke();
        Assert.Equal("main", fsm.ActiveStateName);
    }
}
