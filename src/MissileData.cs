using System.Collections.Generic;

/// <summary>
/// Missile tables from Resources/MissileData.xml by key (md###): shot interval, burst and pause
/// times, and levels 1-6.
/// </summary>
public class MissileData : BulletData
{
  static Dictionary<string, MissileData> _dict;

  public static new Dictionary<string, MissileData> dict
  {
    get { return _dict ?? ( _dict = Load<MissileData>( "MissileData" ) ); }
  }
}
