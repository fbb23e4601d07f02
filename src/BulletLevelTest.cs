using UnityEngine;

public class BulletLevelTest : MonoBehaviour {

    public UnityEngine.UI.Text con;

	int type = 0;
    int amount = 0;

	void Start () {
		type = DataClass.Instance.userData.Lastship;
		// The starting level is read from the current plane, where edits are then written.
		amount = DataClass.Instance.userData.buyPlaneData[type].Primaryweaponlv;
		Display ();

		DataClass.Instance.userData.OnPlayerChange.OnAction += PlanesTypeChange; 
	}

	void Update () {}

	void OnDestroy ()
	{
		if (DataClass.Instance != null)
			DataClass.Instance.userData.OnPlayerChange.OnAction -= PlanesTypeChange;
	}

	public void ButtonAct_Left()
	{
		if (amount > 0) {
			amount--;
			DataClass.Instance.userData.buyPlaneData [type].Primaryweaponlv = amount;
			Display ();
		}
	}
	public void ButtonAct_Right()
	{
		// The weapon level is clamped to 0..8. Each change is written straight into the player's
		// saved plane data.
		if (amount < 8) {
			amount++;
			DataClass.Instance.userData.buyPlaneData [type].Primaryweaponlv = amount;
			Display ();
		}
	}
	void Display()
	{
		con.text = "총알레벨 : " + amount;
	}

	/// <summary>
	/// When the ship changes, the displayed level becomes that plane's stored level, which is left
	/// untouched.
	/// </summary>
	void PlanesTypeChange(string id, int value)
	{
		if (id.Equals ("lastship")) {
			type = value;
			amount = DataClass.Instance.userData.buyPlaneData[type].Primaryweaponlv;
			Display ();
		}
	}
}
