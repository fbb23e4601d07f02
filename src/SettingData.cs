using UnityEngine;
using System;

/// <summary>
/// The device settings and ad timers, kept in PlayerPrefs and loaded in Awake.
/// </summary>
public class SettingData : MonoBehaviour
{
  public static SettingData Instance;

  public float musicVolume = 1f;
  public float effectVolume = 1f;
  public int tutorialStep;
  public int controlSideType;

  public string lastShieldVideoAd;
  public string lastResurrectionVideoAd;
  public string lastShopInterstitalAd;

  // SetSequreString's third argument; no cipher uses it.
  public string enter;

  public int attendanceDay;

  public int VideoCount
  {
    get { return PlayerPrefs.GetInt( "VideoCount", 0 ); }
    set { PlayerPrefs.SetInt( "VideoCount", value ); }
  }

  public int PresentCount
  {
    get { return PlayerPrefs.GetInt( "PresentCount", 0 ); }
    set { PlayerPrefs.SetInt( "PresentCount", value ); }
  }

  void Awake()
  {
    if ( Instance != null )
    {
      Destroy( this.gameObject );
      return;
    }
    Instance = this;

    musicVolume = PlayerPrefs.GetFloat( "musicVolume", 1f );
    effectVolume = PlayerPrefs.GetFloat( "effectVolume", 1f );
    tutorialStep = PlayerPrefs.GetInt( "tutorialStep", 0 );
    controlSideType = PlayerPrefs.GetInt( "controlSideType", 0 );
    lastShieldVideoAd = PlayerPrefs.GetString( "lastShieldVideoAd", string.Empty );
    lastResurrectionVideoAd = PlayerPrefs.GetString( "lastResurrectionVideoAd", string.Empty );
    lastShopInterstitalAd = PlayerPrefs.GetString( "lastShopInterstitalAd", string.Empty );
    attendanceDay = PlayerPrefs.GetInt( "attendanceDay", 0 );
  }

  void OnDestroy()
  {
    if ( Instance == this ) Instance = null;
  }

  /// <summary>
  /// Stores value under key. The value is kept as it is: no cipher is applied with enter.
  /// </summary>
  public static void SetSequreString( string key, string value, string enter )
  {
    PlayerPrefs.SetString( key, value );
    PlayerPrefs.Save();
  }

  /// <summary>
  /// Counts one attendance day the first time this runs on a new date.
  /// </summary>
  public void CheckAttendanceDay()
  {
    string today = DateTime.Now.ToString( "yyyy-MM-dd" );
    if ( PlayerPrefs.GetString( "attendanceDate", string.Empty ) == today ) return;

    attendanceDay++;
    PlayerPrefs.SetString( "attendanceDate", today );
    PlayerPrefs.SetInt( "attendanceDay", attendanceDay );
    PlayerPrefs.Save();
  }
}
