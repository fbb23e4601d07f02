/// <summary>
/// One ship of the plane table: hp, the Resources path of its destruction effect and its dodge
/// chance (0..1).
/// </summary>
public class PlaneInfo
{
  public int hp;
  public string destructionFxResources;
  public float dodge;
}
