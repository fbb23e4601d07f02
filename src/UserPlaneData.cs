/// <summary>
/// One entry of UserData.buyPlaneData: entry k is ship k (1-based), so changes are raised with the
/// 0-based ship index k-1.
/// </summary>
public class UserPlaneData
{
  readonly UserData owner;
  readonly int index;
  int plane, primaryweaponlv, secondlyweaponlv;

  public UserPlaneData( UserData owner, int index )
  {
    this.owner = owner;
    this.index = index;
  }

  public int Plane { get { return plane; } set { plane = value; owner.OnBuyplaneChange.doAction( index - 1, "plane", value ); } }
  public int Primaryweaponlv { get { return primaryweaponlv; } set { primaryweaponlv = value; owner.OnBuyplaneChange.doAction( index - 1, "primaryweaponlv", value ); } }
  public int Secondlyweaponlv { get { return secondlyweaponlv; } set { secondlyweaponlv = value; owner.OnBuyplaneChange.doAction( index - 1, "secondlyweaponlv", value ); } }
}
