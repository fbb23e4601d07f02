using UnityEngine;

// In-app purchases: only the store prices are shown; no purchase is made (billing answers unpaid).
public class PurchaseHandler : MonoBehaviour
{
  public static PurchaseHandler Instance;

  // The store's prices of the four in-app items, unless set in the inspector.
  static readonly string[] storePrices = { "$0.99", "$2.99", "$4.99", "$9.99" };

  public string[] price;

  void Awake()
  {
    Instance = this;
    if( price == null || price.Length < storePrices.Length )
      price = (string[])storePrices.Clone();
  }
}
