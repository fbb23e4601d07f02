/*
 * Lays out a row of plane buttons, marks the selected one and shows lock icons for planes not yet
 * bought. The selection is kept in userData.Lastship as a 1-based number, while the buttons are
 * indexed from 0. UpdateBtn places every button again on each change, so the selected button gets
 * wider spacing on both sides.
 */
using UnityEngine;

public class SelectPlaneUI : MonoBehaviour
{
    public float startX;
    public float smallInterval;
    public float bigInterval;
    public Transform selectMark; //선택 표시 마크

    public Animator[] btnAnimator;
    public GameObject[] lockMark;
    
    private RectTransform[] btnPosTransform;

    private int currentPlaneNum;

    private void Awake()
    {
        btnPosTransform = new RectTransform[btnAnimator.Length];

        for(int i = 0; i < btnPosTransform.Length; i++)
        {
            // Positions are set on each animator's parent RectTransform, not on the animator's own
            // object.
            btnPosTransform[i] = btnAnimator[i].transform.parent as RectTransform;
        }
    }

    void OnEnable()
    {
        if (DataClass.Instance == null || DataClass.Instance.userData == null)
            return;

        currentPlaneNum = DataClass.Instance.userData.Lastship;
        DataClass.Instance.userData.OnBuyplaneChange.OnAction += OnBuyplaneChange;

        UpdateLockMark();

        UpdateBtn();
    }

    void OnDisable()
    {
        if (DataClass.Instance == null || DataClass.Instance.userData == null)
            return;

        DataClass.Instance.userData.OnBuyplaneChange.OnAction -= OnBuyplaneChange;
    }

    void UpdateBtn(bool crossfade = false)
    {
        int selectNum = currentPlaneNum - 1;

        float nowX = startX;
        // With the first button selected, the whole row shifts right by bigInterval / 18.
        nowX += selectNum == 0 ? (bigInterval / 18) : 0;

        selectMark.SetParent(btnAnimator[selectNum].transform);
        selectMark.localPosition = Vector3.zero;
        selectMark.localScale = Vector3.one;

        for (int i = 0; i < btnAnimator.Length; i++)
        {
            if (crossfade)
                btnAnimator[i].CrossFade(i == selectNum ? "on" : "off", 0.3f);
            else
                btnAnimator[i].Play(i == selectNum ? "on" : "off", 0, 0);

            btnPosTransform[i].anchoredPosition = new Vector2(nowX, 0);

            // Gaps before and after the selected button are wide. For example, with selectNum 2,
            // buttons sit at startX, +small, +small+big and +small+2·big.
            nowX += (i == selectNum || i + 1 == selectNum) ? bigInterval : smallInterval;
        }
    }

    public void ButtonAct_Tab(int num)
    {
        // Tapping the current plane returns early, so its animation does not replay.
        if (currentPlaneNum == num)
            return;

        currentPlaneNum = num;
        DataClass.Instance.userData.Lastship = currentPlaneNum;

        UpdateBtn(true);
    }

    void OnBuyplaneChange(int index, string key, int val)
    {
        if(key == "plane")
        {
            UpdateLockMark();
        }
    }

    void UpdateLockMark()
    {
        for(int i = 0; i < lockMark.Length; i++)
        {
            if (lockMark[i] != null)
                lockMark[i].SetActive(!(DataClass.Instance.userData.buyPlaneData[i + 1].Plane == 1));
        }
    }
}
