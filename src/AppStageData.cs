/// <summary>
/// One stage of AppData's table: bonus coins, the order of enemy patterns and the base damage.
/// </summary>
public class AppStageData
{
  public int bonusCoinNum;
  public int[] patternOrder;
  public int baseDamage;
}
