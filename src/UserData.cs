/// <summary>
/// The player's saved data, as SaveDataManager reads and writes it. The properties raise their
/// notifier with the lower-case XML key and the new value.
/// </summary>
public class UserData
{
  /// <summary>
  /// Raised by the player and currency setters with the key and new value, on every set, even when
  /// the value is unchanged.
  /// </summary>
  public DCAction<string, int> OnPlayerChange = new DCAction<string, int>();
  /// <summary>
  /// Raised by each UserPlaneData setter with its array position minus one, so entry 3 raises ship
  /// index 2.
  /// </summary>
  public DCAction<int, string, int> OnBuyplaneChange = new DCAction<int, string, int>();
  /// <summary>
  /// Raised by UserStageData.On with the stage's array position as it is.
  /// </summary>
  public DCAction<int, string, int> OnStageChange = new DCAction<int, string, int>();

  // Player
  public int difficulty;
  public long score;
  public int planeno, life, maxlife;
  public float attack;
  public int nattack, icshield, ichp, icattack, icsapower, icsarecovery, icshieldrecovery, icallstage;

  /// <summary>
  /// Private so that changes go through the properties below; writing these fields directly would
  /// skip OnPlayerChange.
  /// </summary>
  int laststage, lastship, powerlevel, shield, resurrection;

  public int Laststage { get { return laststage; } set { laststage = value; OnPlayerChange.doAction( "laststage", value ); } }
  public int Lastship { get { return lastship; } set { lastship = value; OnPlayerChange.doAction( "lastship", value ); } }
  public int Powerlevel { get { return powerlevel; } set { powerlevel = value; OnPlayerChange.doAction( "powerlevel", value ); } }
  public int Shield { get { return shield; } set { shield = value; OnPlayerChange.doAction( "shield", value ); } }
  public int Resurrection { get { return resurrection; } set { resurrection = value; OnPlayerChange.doAction( "resurrection", value ); } }

  // Conf
  public int vibration, ncontrol, hardmode, sprofile, quality, first, banner, firstCoin, todayAd, sound, effect;

  /// <summary>
  /// Same as above: Coin and Wing are the only ways to change these and still notify.
  /// </summary>
  int coin, wing;

  public int Coin { get { return coin; } set { coin = value; OnPlayerChange.doAction( "coin", value ); } }
  public int Wing { get { return wing; } set { wing = value; OnPlayerChange.doAction( "wing", value ); } }

  public UserStageData[] stageData;
  public UserPlaneData[] buyPlaneData;
  public UserSlotData[] inventoryData;

  /// <summary>
  /// Every entry is created here, so the arrays hold no null; stage and plane entries get this
  /// instance and their position, which they pass to the notifiers.
  /// </summary>
  public UserData( int stageCount, int planeCount, int slotCount )
  {
    stageData = new UserStageData[ stageCount ];
    for ( int i = 0; i < stageCount; i++ ) stageData[ i ] = new UserStageData( this, i );

    buyPlaneData = new UserPlaneData[ planeCount ];
    for ( int i = 0; i < planeCount; i++ ) buyPlaneData[ i ] = new UserPlaneData( this, i );

    inventoryData = new UserSlotData[ slotCount ];
    for ( int i = 0; i < slotCount; i++ ) inventoryData[ i ] = new UserSlotData();
  }

  /// <summary>
  /// Spends cost wings when there are enough; otherwise nothing changes.
  /// </summary>
  public bool ConsumeCost( int cost )
  {
    // Goes through Wing, so a spend raises OnPlayerChange once with "wing" and the new total: 10
    // wings and cost 3 leave 7, while a failed check raises nothing.
    if ( Wing < cost ) return false;
    Wing -= cost;
    return true;
  }
}
