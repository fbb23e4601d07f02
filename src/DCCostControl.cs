/*
 * Writes a price into costText; the value cannot be read back.
 */
using UnityEngine;
using UnityEngine.UI;

// Shows a price.
public class DCCostControl : MonoBehaviour
{
  public Text costText;

  public int Cost
  {
    set { costText.text = value.ToString(); }
  }
}
