/// <summary>
/// One entry of UserData.stageData: On is 0 locked, 1 open, 2 complete; play is the stars.
/// </summary>
public class UserStageData
{
  readonly UserData owner;
  readonly int index;
  int on;

  public int play, hour, minute, second, score;

  public UserStageData( UserData owner, int index )
  {
    this.owner = owner;
    this.index = index;
  }

  public int On { get { return on; } set { on = value; owner.OnStageChange.doAction( index, "on", value ); } }
}
