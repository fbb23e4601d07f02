/*
 * Cycles the plane type through 0–5 with wraparound and stores Lastship as the type plus one, then
 * sends "GAMEOVER" to the game state machine. For example, Right at 5 gives 0 and stores Lastship
 * 1.
 */
using UnityEngine;

public class BulletTypeTest : MonoBehaviour {

    public UnityEngine.UI.Text con;

    int amount = 0;

	void Start () {
		amount = DataClass.Instance.userData.Lastship - 1;
		Display ();
	}

	void Update () {}

	public void ButtonAct_Left()
	{
		if (amount > 0) {
			amount--;
			SettingPlanes (amount);
		} else {
			amount = 5;
			SettingPlanes (amount);
		}
	}
	public void ButtonAct_Right()
	{
		if (amount < 5) {
			amount++;
			SettingPlanes (amount);
		} else {
			amount = 0;
			SettingPlanes (amount);
		}
	}

	void SettingPlanes(int type)
	{
		DataClass.Instance.userData.Lastship = amount + 1;

		Display ();
        GameControl.Instance.fsm.SendEvent("GAMEOVER");
	}

	void Display()
	{
		con.text = "비행기 타입 : " + amount;
	}
}
