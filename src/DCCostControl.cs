using UnityEngine;
using UnityEngine.UI;

// Shows a price.
public class DCCostControl : MonoBehaviour
{
  public Text costText;
  int cost;

  public int Cost
  {
    get { return cost; }
    set
    {
      cost = value;
      costText.text = value.ToString();
    }
  }
}
