using UnityEngine;

/// <summary>
/// The current run's values: counts, stage and pattern, power mode and the run's protect items.
/// </summary>
public class GameData
{
  public DCAction<int> OnPowerModeChange = new DCAction<int>();

  public int PlayCount;
  public int GetCoin;
  public int StageClear;
  public int GameStage;
  public int GamePattern;
  public int GamePatternOrder;
  public DCGameMode gameMode = DCGameMode.Normal;
  public int Shield;
  public int Resurrection;

  int powerMode;

  public int PowerMode { get { return powerMode; } set { powerMode = value; OnPowerModeChange.doAction( value ); } }

  /// <summary>
  /// Kill report: an enemy drops a coin (from the "fx" pool) and a flower (from the "" pool) where
  /// it exploded.
  /// </summary>
  public void EnemyExplode( string kind, Vector3 pos )
  {
    GameObject coin = PrefabProvider.Instance.GetPrefabObject( "coin" );
    if ( coin != null )
    {
      PoolManagerUtility.Spawn( "fx", coin ).GetComponent<CoinAnim>().AddCoin( 1, pos );
    }

    GameObject flower = PrefabProvider.Instance.GetPrefabObject( "flower" );
    if ( flower != null )
    {
      PoolManagerUtility.Spawn( string.Empty, flower ).GetComponent<FlowerAnim>().Init( pos );
    }
  }
}
