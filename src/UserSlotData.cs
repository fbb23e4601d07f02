/// <summary>
/// One entry of UserData.inventoryData.
/// </summary>
public class UserSlotData
{
  public int Slot;
}
