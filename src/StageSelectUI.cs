/*
 * Shows one page of 11 stage buttons, moves a selection mark to the chosen stage and fills in its
 * number, bonus coins, best clear time, score and stars from the user's stage data. currentSelect
 * is a global stage index: currentSelect / 11 gives the page and currentSelect % 11 the button on
 * it. While enabled it listens for stage and player changes. ButtonAct_Play checks that the stage
 * is open before starting play through the game state machine.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class StageSelectUI : MonoBehaviour
{
    public int currentSelect;
    public Transform[] btnAnchor;
    public float normalSelectWidth;
    public float finalSelectWidth;
    public Transform selectMark; //각 스테이지 선택 표시 마키

    public DCTab handTab;
    public Text stageNumText;
    public Text bonusCoinText;
    public Text clearTimeText;
    public Text scoreText;

    public Sprite flowerEmptySprite;
    public Sprite flowerFillSprite;

    public GameObject[] starObjs;

    void OnEnable()
    {
        if (DataClass.Instance == null || DataClass.Instance.userData == null)
            return;

        SettingData.Instance.CheckAttendanceDay();

        currentSelect = DataClass.Instance.userData.Laststage;
        DataClass.Instance.userData.OnStageChange.OnAction += OnStageChange;

        DataClass.Instance.userData.OnPlayerChange.OnAction += OnPlayerChange;

        UpdateUI();
        UpdateStageSprite();

        handTab.TabSelect(SettingData.Instance.controlSideType);
    }

    void OnDisable()
    {
        if (DataClass.Instance == null ||DataClass.Instance.userData == null)
            return;

        DataClass.Instance.userData.OnStageChange.OnAction -= OnStageChange;

        DataClass.Instance.userData.OnPlayerChange.OnAction -= OnPlayerChange;
    }

    void OnStageChange(int index, string key, int val)
    {
        if(key == "on")
        {
            UpdateUI();
        }
    }

    void OnPlayerChange(string key, int val)
    {
        // Only a move to another page is handled here. For example, currentSelect 3 and val 14
        // fall on pages 0 and 1, so the sprites are rebuilt; a change within the same page is
        // ignored.
        if(key == "laststage" && (currentSelect / 11) != (val / 11))
        {
            currentSelect = val;
            UpdateStageSprite();
            UpdateUI();
        }
    }

    void UpdateUI()
    {
        // The mark is parented to the button's anchor child; the last button slot, and any beyond
        // it, gets finalSelectWidth instead of normalSelectWidth.
        selectMark.SetParent(btnAnchor[currentSelect % 11].FindChild("anchor"));
        selectMark.localPosition = Vector3.zero;
        (selectMark as RectTransform).sizeDelta = new Vector2(((currentSelect % 11) >= (btnAnchor.Length - 1) ? finalSelectWidth : normalSelectWidth), (selectMark as RectTransform).sizeDelta.y);
        selectMark.localScale = Vector3.one;

        // The number shown is the position on the page; for example, index 14 shows stage 4.
        stageNumText.text = string.Format("{0}<size=60><color=yellow> {1}</color></size>", Localization.Get("stage"), (currentSelect % 11) + 1);
        // Bonus coins are ten times the base while the score is still 0; for example, a base of 5
        // shows +50 before the first score and +5 after.
        bonusCoinText.text = string.Format("+{0}", AppData.Instance.stageData[currentSelect].bonusCoinNum * (DataClass.Instance.userData.stageData[currentSelect].score > 0 ? 1 : 10));

        // The hour appears only when above 0; for example, 1 h 2 min 5 s shows 1:02:05 and 0 h 2
        // min 5 s shows 02:05.
        clearTimeText.text = (DataClass.Instance.userData.stageData[currentSelect].hour > 0 ? string.Format("{0}:", DataClass.Instance.userData.stageData[currentSelect].hour) : string.Empty)
                                + string.Format("{0:00}:", DataClass.Instance.userData.stageData[currentSelect].minute) + DataClass.Instance.userData.stageData[currentSelect].second.ToString("00");
        scoreText.text = DataClass.Instance.userData.stageData[currentSelect].score.ToString();

        // The play value is the star count; it must not exceed starObjs.Length.
        SetStarCount(DataClass.Instance.userData.stageData[currentSelect].play);
    }

    /// <summary>
    /// 스테이지 테이블용 Sprite 갱신 -> 11개로 고정
    /// </summary>
    void UpdateStageSprite()
    {
        // First global index on the current page; for example, currentSelect 14 gives 11.
        int start = (currentSelect / 11) * 11;

        for (int i = 0; i < btnAnchor.Length; i++)
        {
            DCLocalScaleAnim anim = btnAnchor[i].FindChild("anchor").GetComponent<DCLocalScaleAnim>();
            // Switched off and on so the component's OnEnable runs again on each refresh.
            anim.enabled = false;
            anim.enabled = true;

            int stageIndex = i + start;

            int openResult = CheckStageOpen(stageIndex);
            // Sprites are chosen by global index; CheckStageOpen may unlock the stage as it checks
            // it.
            btnAnchor[i].FindChild("anchor/Image-on").GetComponent<Image>().sprite = (openResult > 0 ? AppData.Instance.stageOnSprite[stageIndex] : AppData.Instance.stageOffSprite[stageIndex]);
        }
    }

    void SetStarCount(int num)
    {
        for (int i = 0; i < starObjs.Length; i++)
        {
            starObjs[i].SetActive(false);
        }

        for (int i = 0; i < num; i++)
        {
            starObjs[i].SetActive(true);
        }
    }

    void UpdateStageFlower(Transform parent, int flowerNum)
    {
        (parent as RectTransform).sizeDelta = new Vector2(42 + flowerNum * 28, (parent as RectTransform).sizeDelta.y);

        for (int i = 0; i < 3; i++)
        {
            parent.GetChild(i).gameObject.SetActive(i < flowerNum);
        }

        // Tinted green only at 3 flowers; width grows 28 per flower, so 2 flowers give 98.
        parent.GetComponent<Image>().color = flowerNum < 3 ? new Color(1f, 1f, 1f, 0.75f) : new Color(0f, 1f, 0.4f, 0.75f);
    }

    #region Button Act
    public void ButtonAct_Select(int num)
    {
        int start = (currentSelect / 11) * 11;

        // The page stays the same; for example, num 4 on the page starting at 11 selects 15.
        currentSelect = num + start;
        DataClass.Instance.userData.Laststage = currentSelect;

        UpdateUI();
    }

    public void ButtonAct_Play()
    {
        int openResult = CheckStageOpen(currentSelect);
        // A locked stage shows a warning toast and nothing else changes.
        if (openResult == 0)
        {
            ToasterMessage.Instance.SetImageMessage(SpriteProvider.Instance.GetSprite("icon-warning"), Localization.Get("stageIsLock"), "help_bt");
            return;
        }

        // Plane values above 10 are lowered by one on each play and saved.
        if (DataClass.Instance.userData.buyPlaneData[DataClass.Instance.userData.Lastship].Plane > 10)
        {
            DataClass.Instance.userData.buyPlaneData[DataClass.Instance.userData.Lastship].Plane--;
            SaveDataManager.Instance.SaveUserData();
        }

        DataClass.Instance.gameData.GameStage = currentSelect;
        DataClass.Instance.AddPlayCount();

        AppData.Instance.UnloadStageSprite();

        // Sent after GameStage is set and the stage sprites are unloaded.
        GameControl.Instance.fsm.SendEvent("PLAY");

        // Page and stage are 1-based for analytics; for example, index 14 logs stage2-4.
        int page = 1 + currentSelect / 11;
        int stage = 1 + currentSelect % 11;

        GameControl.Instance.googleAnalytics.LogEvent("stage", "play", "stage" + page + "-" + stage, 1);
    }

    int CheckStageOpen(int number)
    {
        if (DataClass.Instance.userData.stageData[number].On == 0)//잠긴 스테이지에서 바로 이전 스테이지의 별이 0개일 경우 실행 불가능
        {
            // A locked stage opens once the previous stage has a play value above 0; On is set to
            // 1 in memory here. Stage 0 is never opened this way.
            if (number > 0 && DataClass.Instance.userData.stageData[number - 1].play > 0)
            {
                DataClass.Instance.userData.stageData[number].On = 1;
                return 1;
            }

            return 0;
        }
        else
            return DataClass.Instance.userData.stageData[number].On; //0은 잠김, 1은 진입 가능, 2는 별 완료
    }
    #endregion

    public IEnumerator StartLoad(int strSceneName)
    {
        yield return new WaitForSeconds(0.1f);

        // The int overload loads the scene by build index, reporting progress to SceneTransition
        // every frame until it is done.
        AsyncOperation async = Application.LoadLevelAsync(strSceneName);
        while (!async.isDone)
        {
            SceneTransition.Instance.SetGauge(async.progress);
            yield return true;
        }
    }
}
