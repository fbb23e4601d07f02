using UnityEngine;

/// <summary>
/// Holds the player's saved data (userData) and the current run's data (gameData).
/// </summary>
public class DataClass : MonoBehaviour
{
  public static DataClass Instance;

  public UserData userData;
  public GameData gameData;

  void Awake()
  {
    if ( Instance != null )
    {
      Destroy( this.gameObject );
      return;
    }
    Instance = this;
  }

  void OnDestroy()
  {
    if ( Instance == this ) Instance = null;
  }

  /// <summary>
  /// Fresh data with the counts SaveDataManager uses: 44 stages, 7 planes and 8 slots.
  /// </summary>
  public void DataInit()
  {
    userData = new UserData( 44, 7, 8 );
    gameData = new GameData();
  }

  public void AddPlayCount()
  {
    gameData.PlayCount++;
  }

  /// <summary>
  /// The dodge chance (0..1) of the 0-based ship from the plane table.
  /// </summary>
  public float GetDodgeProbablity( int planeIdx )
  {
    return PlaneData.list[ planeIdx ].dodge;
  }
}
