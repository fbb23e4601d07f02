/*
 * Shows Val as a row of lit images: with Val 3 and five images, entries 0 to 2 get onSprite and
 * onColor and the other two get offSprite and offColor.
 */
using UnityEngine;
using UnityEngine.UI;

public class SlotGaugeUI : MonoBehaviour 
{
  public Image[] gaugeArray;

  public Sprite onSprite;
  public Sprite offSprite;

  private int val;
  public int Val
  {
    get { return val; }
    set
    {
      val = value;
      UpdateUI();
    }
  }

	// Use this for initialization
	void OnEnable () 
  {
    UpdateUI();
	}

  void UpdateUI()
  {
    for ( int i = 0; i < gaugeArray.Length; i++ )
    {
      gaugeArray[ i ].sprite = ( i < val ? onSprite : offSprite );
      gaugeArray[ i ].color = ( i < val ? onColor : offColor );
    }
  }

  public Color onColor = Color.white;
  public Color offColor = Color.white;
}
