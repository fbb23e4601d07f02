/*
 * Runs the shop panel for shields and resurrections, which the user either buys with in-game
 * currency or earns by watching a rewarded video, with a 10-minute cooldown per item. On enable it
 * loads the last ad times from SettingData and copies prices into the cost displays. After that,
 * Update refreshes each ad button about once per timeCheckInterval, disabling it and showing a
 * countdown while the cooldown runs. A successful purchase or ad raises the userData count, saves
 * through SaveDataManager and logs an analytics event. Shield ads go through UnityAdsHandler and
 * resurrection ads through AdmobHandler.
 */
using UnityEngine;
using System;
using System.Globalization;
using UnityEngine.UI;

/// <summary>
/// 상점의 부활석, 방패 아이템 구매관련 Script
/// 금액을 지불하여 구매하는 것과, 광고보기로 획득하는 것의 두 가지 방식이 있음.
/// </summary>
public class ProtectItemUI : MonoBehaviour
{
    /// <summary>
    /// Cost displays; UpdateUI copies the prices from AppData into them each time the panel is
    /// enabled.
    /// </summary>
    public DCCostControl sheildCostC;
    public DCCostControl resurrection1C;
    /// <summary>
    /// The 10-pack display shows resurrection2Cost, the same price ButtonAct_buyResurrection2
    /// charges for ten resurrections.
    /// </summary>
    public DCCostControl resurrection10C;
    public GameObject buyFxPrefab;
    public Transform buyShieldFxPos;
    public Transform buyResurrectionFxPos;

    /// <summary>
    /// Local times of the last rewarded ad for each item; the cooldowns are measured from these,
    /// and they are stored as invariant-culture strings in SettingData.
    /// </summary>
    private DateTime lastShieldAdsTime;
    private DateTime lastResurrectionAdsTime;

    public Text timeShieldText;
    public Button adShieldButton;
    public Text timeResurrectionText;
    public Button adResurrectionButton;
    public GameObject costShieldObj;
    public GameObject costResurrectionObj;

    /// <summary>
    /// Game time at which the next button refresh is due.
    /// </summary>
    private float lastUpdateTime;
    public float timeCheckInterval = 1;
    bool isStart;


    void OnEnable()
    {
        // Update does nothing until this is set, so refreshes begin only after the ad times have
        // been loaded.
        isStart = true;
        SetInterstitalTimer();
        UpdateUI();
    }

    void Update()
    {
        if (!isStart)
            return;

        if(Time.time >= lastUpdateTime)
        {
            // Moved forward by a fixed step rather than set to Time.time, so refreshes keep a
            // steady rhythm; if it lags far behind, the check runs on consecutive frames until it
            // catches up.
            lastUpdateTime += timeCheckInterval;

            ActiveShieldAdButton();

            ActiveResurrectionAdButton();
        }
    }

    void ActiveShieldAdButton()
    {
        // The ratio reaches 1 after 10 minutes. For example, 5 minutes since the last ad gives
        // 0.5, so the button stays disabled and the countdown replaces the cost.
        if (CheckShieldAdsTime() < 1)
        {
            // 광고 버튼 비활성화
            adShieldButton.interactable = false;

            costShieldObj.SetActive(false);
            timeShieldText.gameObject.SetActive(true);
        }
        else
        {
            // 광고 버튼 활성화
            adShieldButton.interactable = true;

            costShieldObj.SetActive(true);
            timeShieldText.gameObject.SetActive(false);
        }

        // Time left plus one second. For example, a last ad at 12:00:00 and a current time of
        // 12:04:30 give 12:10:00 minus 12:04:29, shown as 00:05:31.
        TimeSpan interval = lastShieldAdsTime.AddMinutes(10) - DateTime.Now.AddSeconds(-1);

        // Only the Hours, Minutes and Seconds parts are formatted; the text is hidden once the
        // button is active.
        timeShieldText.text = String.Format("{0:00}:{1:00}:{2:00}", interval.Hours, interval.Minutes, interval.Seconds);
    }

    void ActiveResurrectionAdButton()
    {
        // Same cooldown and countdown rules as the shield button, using the resurrection ad time.
        if (CheckResurrectionAdsTime() < 1)
        {
            // 광고 버튼 비활성화
            adResurrectionButton.interactable = false;

            costResurrectionObj.SetActive(false);
            timeResurrectionText.gameObject.SetActive(true);
        }
        else
        {
            // 광고 버튼 활성화
            adResurrectionButton.interactable = true;

            costResurrectionObj.SetActive(true);
            timeResurrectionText.gameObject.SetActive(false);
        }

        TimeSpan interval = lastResurrectionAdsTime.AddMinutes(10) - DateTime.Now.AddSeconds(-1);

        timeResurrectionText.text = String.Format("{0:00}:{1:00}:{2:00}", interval.Hours, interval.Minutes, interval.Seconds);
    }

    void UpdateUI()
    {
        sheildCostC.Cost = AppData.Instance.shieldCost;
        resurrection1C.Cost = AppData.Instance.resurrection1Cost;
        resurrection10C.Cost = AppData.Instance.resurrection2Cost;
    }

    void PopFx(int type)
    {
        // Pooled effect spawned under the UIAnchor parent. Its scale is reset to one, and it is
        // placed at the shield anchor for type 0 and at the resurrection anchor for any other
        // value.
        Transform obj = PoolManagerUtility.Spawn(string.Empty, buyFxPrefab, "UIAnchor");
        obj.localScale = Vector3.one;
        obj.position = type == 0 ? buyShieldFxPos.position : buyResurrectionFxPos.position;
    }

    #region Button Act
    public void ButtonAct_buyShield()
    {
        // 방패 1개 구매처리
        if (DataClass.Instance.userData.ConsumeCost(AppData.Instance.shieldCost))
        {
            // Reached only when ConsumeCost returned true; the new count is saved at once,
            // followed by the effect and the analytics event.
            DataClass.Instance.userData.Shield += 1;
            SaveDataManager.Instance.SaveUserData();
            PopFx(0);
            GameControl.Instance.googleAnalytics.LogEvent("item", "buy", "shield", 1);
        }
        else
        {
            // On failure no count changes; a not-enough-credit dialog shows the needed amount and
            // reports the user's choice to NotEnoughAction.
            NotEnoughCredit.PopNotEnoughDig(AppData.Instance.shieldCost, NotEnoughAction);
        }
    }

    public void ButtonAct_buyResurrection1()
    {
        // 부활석 1개 구매처리
        if (DataClass.Instance.userData.ConsumeCost(AppData.Instance.resurrection1Cost))
        {
            DataClass.Instance.userData.Resurrection += 1;
            SaveDataManager.Instance.SaveUserData();
            PopFx(1);
            GameControl.Instance.googleAnalytics.LogEvent("item", "buy", "resurrection", 1);
        }
        else
        {
            NotEnoughCredit.PopNotEnoughDig(AppData.Instance.resurrection1Cost, NotEnoughAction);
        }
    }

    public void ButtonAct_buyResurrection2()
    {
        // 부활석 10개 구매처리
        if (DataClass.Instance.userData.ConsumeCost(AppData.Instance.resurrection2Cost))
        {
            // Ten resurrections for one resurrection2Cost charge.
            DataClass.Instance.userData.Resurrection += 10;
            SaveDataManager.Instance.SaveUserData();
            PopFx(1);
            GameControl.Instance.googleAnalytics.LogEvent("item", "buy", "resurrection", 10);
        }
        else
        {
            NotEnoughCredit.PopNotEnoughDig(AppData.Instance.resurrection2Cost, NotEnoughAction);
        }
    }

    void NotEnoughAction(int selectNum)
    {
        // Choice 0 closes this shop panel through GameObjectProvider; any other choice leaves it
        // open.
        if(selectNum == 0)
        {
            GameObjectProvider.Instance.QuitObject(gameObject);
        }
    }

    public void ButtonAct_AdsShield()
    {
        #region 유니티 에디터 테스트 작업
        // 유니티 에디터에서의 테스트를 위한 Code Block
        if (Application.platform == RuntimePlatform.WindowsEditor)
        {
            // In the Windows editor the video is skipped and 5 shields are granted at once. The ad
            // time is stored and the button refreshed as on a real success, but without the
            // cooldown check, VideoCount or analytics.
            lastShieldAdsTime = DateTime.Now;
            SettingData.Instance.lastShieldVideoAd = lastShieldAdsTime.ToString(CultureInfo.InvariantCulture);
            SettingData.SetSequreString("lastShieldVideoAd", SettingData.Instance.lastShieldVideoAd, SettingData.Instance.enter);
            ActiveShieldAdButton();

            DlgItemGet itemGet = PrefabProvider.Instance.InstancePrefab("dlg-itemGet-shield", null, "UIAnchorOver").GetComponent<DlgItemGet>();

            itemGet.Init(5, null);

            DataClass.Instance.userData.Shield += 5;
            SaveDataManager.Instance.SaveUserData();

            return;
        }
        #endregion

        // 10분 경과 후 시청 가능
        if (CheckShieldAdsTime() >= 1)
        {
            // With no network connection only an error dialog is shown, and no ad is requested.
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                Dialogue dlg = PrefabProvider.Instance.InstancePrefab("dlg", null, "UIAnchorOver").GetComponent<Dialogue>();
                dlg.Init(string.Empty, null, Localization.Get("noConnect") + "\n" + Localization.Get("checkConnect"),
                                    Localization.Get("ok"),
                                    null,
                                    null, false, "pop_confirm", "cancle");

                return;
            }

            UnityAdsHandler.Instance.ShowRewardedAd((int type, bool success) =>
            {
                // Callback type 0 shows the no-ads dialog; only type 1 with success grants the
                // reward, and any other result changes nothing.
                if (type == 0)
                {
                    Dialogue dlg = PrefabProvider.Instance.InstancePrefab("dlg", null, "UIAnchorOver").GetComponent<Dialogue>();
                    dlg.Init(string.Empty, null, Localization.Get("noAds"),
                                        Localization.Get("ok"),
                                        null,
                                        null, false, "pop_confirm", "cancle");
                    return;
                }
                else if(type == 1 && success)
                {
                    lastShieldAdsTime = DateTime.Now;
                    SettingData.Instance.lastShieldVideoAd = lastShieldAdsTime.ToString(CultureInfo.InvariantCulture);
                    // Saved through SetSequreString so the cooldown survives a restart; the button
                    // is refreshed at once instead of waiting for the next Update tick.
                    SettingData.SetSequreString("lastShieldVideoAd", SettingData.Instance.lastShieldVideoAd, SettingData.Instance.enter);
                    ActiveShieldAdButton();

                    DlgItemGet itemGet = PrefabProvider.Instance.InstancePrefab("dlg-itemGet-shield", null, "UIAnchorOver").GetComponent<DlgItemGet>();

                    // The popup shows 5 shields; the count itself is added right after it is
                    // created.
                    itemGet.Init(5, null);

                    DataClass.Instance.userData.Shield += 5;
                    SaveDataManager.Instance.SaveUserData();

                    SettingData.Instance.VideoCount++;
                    GameControl.Instance.googleAnalytics.LogEvent("item", "adsBuy", "shield", 5);
                }
            });
        }
    }

    public void ButtonAct_AdsResurrection()
    {
        // 10분 경과 후 시청 가능
        if (CheckResurrectionAdsTime() < 1f)
        {
            // Returns silently while the cooldown runs; this path has no editor shortcut.
            return;
        }

        if(Application.internetReachability == NetworkReachability.NotReachable)
        {
            Dialogue dlg = PrefabProvider.Instance.InstancePrefab("dlg", null, "UIAnchorOver").GetComponent<Dialogue>();
            dlg.Init(string.Empty, null, Localization.Get("noConnect") + "\n" + Localization.Get("checkConnect"), 
                                Localization.Get("ok"),
                                null,
                                null, false, "pop_confirm", "cancle");

            return;
        }

        // Music is muted while the video plays. The callback restores it to full volume, or to 0
        // when the music setting is 0, whatever the ad result.
        MusicManager.setVolume(0f, 0f);

        AdmobHandler.Instance.ShowRewardVideo((int type, bool success)=>
        {
            MusicManager.setVolume(SettingData.Instance.musicVolume == 0 ? 0f : 1f, 0f);

            if (type == 0)
            {
                Dialogue dlg = PrefabProvider.Instance.InstancePrefab("dlg", null, "UIAnchorOver").GetComponent<Dialogue>();
                dlg.Init(string.Empty, null, Localization.Get("noAds"),
                                    Localization.Get("ok"),
                                    null,
                                    null, false, "pop_confirm", "cancle");
                return;
            }
            else if(type == 1 && success)
            {
                // Same persistence and refresh order as the shield reward, granting one
                // resurrection.
                lastResurrectionAdsTime = DateTime.Now;
                SettingData.Instance.lastResurrectionVideoAd = lastResurrectionAdsTime.ToString(CultureInfo.InvariantCulture);
                SettingData.SetSequreString("lastResurrectionVideoAd", SettingData.Instance.lastResurrectionVideoAd, SettingData.Instance.enter);
                ActiveResurrectionAdButton();

                DlgItemGet itemGet = PrefabProvider.Instance.InstancePrefab("dlg-itemGet-resurrection", null, "UIAnchorOver").GetComponent<DlgItemGet>();

                itemGet.Init(1, null);

                DataClass.Instance.userData.Resurrection += 1;
                SaveDataManager.Instance.SaveUserData();

                SettingData.Instance.VideoCount++;
                GameControl.Instance.googleAnalytics.LogEvent("item", "adsBuy", "resurrection", 1);
            }
        });
    }
    #endregion

    float CheckShieldAdsTime()
    {
        // Seconds since the last ad divided by 600, so 1 means 10 minutes have passed; for
        // example, 900 seconds gives 1.5.
        return (float)(DateTime.Now - lastShieldAdsTime).TotalSeconds / (60*10);
    }


    float CheckResurrectionAdsTime()
    {
        return (float)(DateTime.Now - lastResurrectionAdsTime).TotalSeconds / (60 * 10);
    }

    void SetInterstitalTimer()
    {
        // With no stored time, the last ad is set 10 minutes in the past, so the ad is available
        // at once and the value is kept in SettingData. Otherwise Parse with InvariantCulture
        // reads back the invariant format that the ad handlers write.
        if (string.IsNullOrEmpty(SettingData.Instance.lastShieldVideoAd))
        {
            lastShieldAdsTime = DateTime.Now.AddMinutes(-10);
            SettingData.Instance.lastShieldVideoAd = lastShieldAdsTime.ToString(CultureInfo.InvariantCulture);
        }
        else
            lastShieldAdsTime = DateTime.Parse(SettingData.Instance.lastShieldVideoAd, CultureInfo.InvariantCulture);

        if (string.IsNullOrEmpty(SettingData.Instance.lastResurrectionVideoAd))
        {
            lastResurrectionAdsTime = DateTime.Now.AddMinutes(-10);
            SettingData.Instance.lastResurrectionVideoAd = lastResurrectionAdsTime.ToString(CultureInfo.InvariantCulture);
        }
        else
            lastResurrectionAdsTime = DateTime.Parse(SettingData.Instance.lastResurrectionVideoAd, CultureInfo.InvariantCulture);
    }
}
