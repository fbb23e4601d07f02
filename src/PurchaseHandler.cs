using UnityEngine;

// In-app purchases: holds the prices the shop shows.
public class PurchaseHandler : MonoBehaviour
{
  public static PurchaseHandler Instance;

  // The prices of the four in-app items, as the store lists them (set in the inspector).
  public string[] price;

  void Awake()
  {
    Instance = this;
  }
}
