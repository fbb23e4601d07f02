/*
 * Debug selector for the game pattern: the two buttons step a value between zero and the pattern
 * count, wrapping at either end. Each change writes the value to gameData.GamePattern and sends
 * "PATTERNCHANGE" to the game FSM, including the first Display in Start.
 */
using UnityEngine;
using UnityEngine.UI;

public class PatternLevelTest : MonoBehaviour {

    public Text con;

    int amount;
    public int maxPattern;

    // Use this for initialization
    void Start () {
        amount = 0;
        Display();

        // Set after the first Display; values then run from 0 to the count inclusive, e.g. 0 to 5
        // with five entries.
        maxPattern = PatternData.dict.Count;
    }
	
	// Update is called once per frame
	void Update () {
	
	}

    public void ButtonAct_Left()
    {
        if (amount > 0)
        {
            amount--;
            Display();
        }
        else
        {
            // Stepping left from 0 wraps to maxPattern.
            amount = maxPattern;
            Display();
        }
    }
    
    public void ButtonAct_Right()
    {
        if(amount < maxPattern)
        {
            amount++;
            Display();
        }
        else
        {
            // Stepping right past maxPattern wraps back to 0.
            amount = 0;
            Display();
        }
    }

    void Display()
    {
        DataClass.Instance.gameData.GamePattern = amount;
        con.text = "패턴레벨 : " + amount;
        GameControl.Instance.fsm.SendEvent("PATTERNCHANGE");
    }
}
