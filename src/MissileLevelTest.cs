using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Debug control that steps the secondary weapon level of the last-used ship between 0 and 6,
/// writing straight into userData.
/// </summary>
public class MissileLevelTest : MonoBehaviour {
    
    public Text con;

    int type;
    int amount;

	// Use this for initialization
	void Start () {

        type = DataClass.Instance.userData.Lastship;
        amount = DataClass.Instance.userData.buyPlaneData[type].Secondlyweaponlv;
        Display();

        DataClass.Instance.userData.OnPlayerChange.OnAction += PlanesTypeChange;
    }
	
	// Update is called once per frame
	void Update () {
	
	}

    void OnDestroy()
    {
        if (DataClass.Instance != null)
            DataClass.Instance.userData.OnPlayerChange.OnAction -= PlanesTypeChange;
    }

    public void ButtonAct_Left()
    {
        if (amount > 0)
        {
            amount--;
            DataClass.Instance.userData.buyPlaneData[type].Secondlyweaponlv = amount;
            Display();
        }
    }

    public void ButtonAct_Right()
    {
        if( amount < 6 )
        {
            amount++;
            DataClass.Instance.userData.buyPlaneData[ type ].Secondlyweaponlv = amount;
            Display();
        }
    }

    void Display()
    {
        con.text = "미사일레벨 : " + amount;
    }

    /// <summary>
    /// A ship change shows the new ship's stored level but writes nothing. It stays as it was until
    /// a button is pressed.
    /// </summary>
    void PlanesTypeChange( string id, int value )
    {
        if( id.Equals( "lastship" ) )
        {
            type = value;
            amount = DataClass.Instance.userData.buyPlaneData[type].Secondlyweaponlv;
            Display();
        }
    }
}
