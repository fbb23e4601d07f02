/*
 * Debug panel: each frame it shows the stage-clear value, and its buttons force outcomes by
 * destroying the player, the boss or both, zeroing the boss timer, or jumping to the last pattern
 * before destroying the boss.
 */
using UnityEngine;
using UnityEngine.UI;

public class DebugData : MonoBehaviour
{
    public Text MainPM;
    public Text SubPM;

    public BossHPGaugeUI bhpUI;
    
    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        UpdateUI();
    }

    void UpdateUI()
    {
        MainPM.text = "StageClear : " + DataClass.Instance.gameData.StageClear;
    }

    public void ButtonAct_Destroy()
    {
        PlayerControl.Instance.PlayerDestruction();
        EnemyControl.Instance.BossDestruction();
    }

    public void ButtonAct_Destroy1()
    {
        EnemyControl.Instance.BossDestruction();
    }

    public void ButtonAct_Destroy2()
    {
        PlayerControl.Instance.PlayerDestruction();
        bhpUI.BossTimeZero();
    }

    public void ButtonAct_Destroy3()
    {
        GameData gd = DataClass.Instance.gameData;
        // A stage with five patterns gets order 4, its last index, before the boss is destroyed.
        gd.GamePatternOrder = AppData.Instance.stageData[ gd.GameStage ].patternOrder.Length - 1;
        EnemyControl.Instance.BossDestruction();
    }
}
