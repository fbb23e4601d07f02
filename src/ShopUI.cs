using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System;
using System.Globalization;

/// <summary>
/// 상점 관련 Script
/// Gift 핸들링 및 타이머
/// </summary>
public class ShopUI : MonoBehaviour
{
    public GameObject noAdsButton;

    public GameObject restoreButton;

    //인앱 상품 가격 표시
    public Text[] inAppPriceText;

    //게이지
    public Image shopInterstitalTimeGauge;
    //광고 활성 마크
    private bool isGiftActived;
    public Animator timeMarkAnimator;

    //마지막 전면광고 표시 시간
    private DateTime lastInterstitalShowTime;

    private float lastUpdateTime;
    //남은 시간 표시
    public Text timeText;

    //대기 중에는 남은 시간 텍스트가 활성화 되고, 대기 후에는 가격 표시부가 활성화
    public GameObject costObj;

    //do process
    private bool isProcessing;

    bool isStart;
    public float timeCheckInterval = 1;

    void OnEnable()
    {
        // Disabling the panel stops WaitVideo, so a flag it left set is cleared here.
        isProcessing = false;

        // SettingData is also needed here; without it Update stays idle.
        if (DataClass.Instance == null || DataClass.Instance.userData == null || SettingData.Instance == null)
        {
            isStart = false;
            return;
        }

        isStart = true;

        isGiftActived = false;

        SetInterstitalTimer();

        UpdateGauge();

        // Starts the tick at the current time so the first update runs next frame instead of
        // catching up from zero.
        lastUpdateTime = Time.time;

        noAdsButton.SetActive(!AppData.Instance.banner);
        restoreButton.SetActive(false);

        // Exactly four price texts are filled; inAppPriceText and PurchaseHandler price must each
        // hold at least four entries.
        for(int i = 0; i < 4; i++)
        {
            inAppPriceText[i].text = PurchaseHandler.Instance.price[i];
        }
    }

    void SetInterstitalTimer()
    {
        if (string.IsNullOrEmpty(SettingData.Instance.lastShopInterstitalAd))
        {
            // With no saved time the gift is ready at once, 30 minutes in the past.
            lastInterstitalShowTime = DateTime.Now.AddMinutes(-30);
            SettingData.Instance.lastShopInterstitalAd = lastInterstitalShowTime.ToString(CultureInfo.InvariantCulture);
        }
        else
            lastInterstitalShowTime = DateTime.Parse(SettingData.Instance.lastShopInterstitalAd, CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// 전면 광고의 쿨타임을 간접적으로 표기하는 Gauge 시간 표시
    /// </summary>
    float UpdateInterstitialTimeGauge()
    {
        // 1800 seconds is 30 minutes; the value passes 1 once the gift is ready, and
        // Image.fillAmount clamps it to 1.
        return (float)(DateTime.Now - lastInterstitalShowTime).TotalSeconds / 1800; //30분 단위
    }

    void UpdateGauge()
    {
        shopInterstitalTimeGauge.fillAmount = UpdateInterstitialTimeGauge();

        // isGiftActived is reset on enable so the first update always plays the wait or active
        // animation once.
        if (shopInterstitalTimeGauge.fillAmount < 1 && isGiftActived)
        {
            isGiftActived = false;
            //광고가 가능한 상태가 아닐경우 대기 애니메이션 재생
            timeMarkAnimator.Play("wait", 0, 0);
        }
        else if (shopInterstitalTimeGauge.fillAmount >= 1 && !isGiftActived)
        {
            isGiftActived = true;
            timeMarkAnimator.Play("active", 0, 0);
        }
    }

    void Update()
    {
        if (!isStart)
            return;

        if (Time.time >= lastUpdateTime)
        {
            lastUpdateTime += timeCheckInterval;

            UpdateGauge();

            ActiveAdButton();
        }
    }

    void ActiveAdButton()
    {
        if (UpdateInterstitialTimeGauge() < 1)
        {
            costObj.SetActive(false);
            timeText.gameObject.SetActive(true);
        }
        else
        {
            //인터스티셜 광고가 가능한 상태일경우 관련 가격 오브젝트를 활성화
            costObj.SetActive(true);
            timeText.gameObject.SetActive(false);
        }

        TimeSpan interval = lastInterstitalShowTime.AddMinutes(30) - DateTime.Now.AddSeconds(-1);

        timeText.text = String.Format("{0:00}:{1:00}:{2:00}", interval.Hours, interval.Minutes, interval.Seconds);
    }

    /// <summary>
    /// 타임게이지가 가득 찼을때 표기되는 버튼의 버튼액션 구현
    /// </summary>
    public void ButtonAct_GetInterstitalAd()
    {
        if (UpdateInterstitialTimeGauge() < 1)
        {
            return;
        }

        AdmobHandler.Instance.HideAllBanner();

        // The timer is reset and saved before the reward dialog so a second tap cannot claim the
        // gift twice.
        lastInterstitalShowTime = DateTime.Now;
        SettingData.Instance.lastShopInterstitalAd = lastInterstitalShowTime.ToString(CultureInfo.InvariantCulture);
        SettingData.SetSequreString("lastShopInterstitalAd", SettingData.Instance.lastShopInterstitalAd, SettingData.Instance.enter);
        ActiveAdButton();

        DlgItemGet itemGet = PrefabProvider.Instance.InstancePrefab("dlg-itemGet-flower", null, "UIAnchorOver").GetComponent<DlgItemGet>();

        itemGet.Init(3, () =>
        {//DlgItemGet 팝업이 끝났을때 Wing 지급 및 전면광고 표시

            DataClass.Instance.userData.Wing += 3;
            SaveDataManager.Instance.SaveUserData();

            SettingData.Instance.PresentCount++;

            // The interstitial is shown only for users with banner 0, and isProcessing stops a
            // second coroutine while one is waiting.
            if (DataClass.Instance.userData.banner == 0 && !isProcessing)
                StartCoroutine(WaitVideo());
        });
    }

    IEnumerator WaitVideo()
    {
        isProcessing = true;

        // The short delay lets the reward dialog close before the interstitial opens.
        yield return new WaitForSeconds(0.2f);

        AdmobHandler.Instance.ShowInterstitialGift();
        AdmobHandler.Instance.ShowBanner();

        isProcessing = false;
    }

    public void HideRestore()
    {
        restoreButton.SetActive(false);
    }
}
