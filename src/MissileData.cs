using UnityEngine;
using System.Collections.Generic;
using System.Xml;

/// <summary>
/// Missile tables from Resources/MissileData.xml by key (md###): shot interval, burst and pause
/// times, and levels 1-6.
/// </summary>
public class MissileData : ScriptableObject
{
  static Dictionary<string, MissileData> _dict;

  public float interval;
  public float stopInterval;
  public float fireInterval;
  public BulletLevel[] bulletLevel;

  public static Dictionary<string, MissileData> dict
  {
    get
    {
      if ( _dict == null )
      {
        _dict = new Dictionary<string, MissileData>();
        XmlDocument xmlDoc = new XmlDocument();
        xmlDoc.LoadXml( Resources.Load<TextAsset>( "MissileData" ).text );
        foreach ( XmlElement e in xmlDoc.DocumentElement.GetElementsByTagName( "weapon" ) )
        {
          MissileData md = ScriptableObject.CreateInstance<MissileData>();
          md.name = e.GetAttribute( "key" );
          md.interval = BulletOption.F( e, "interval" );
          md.stopInterval = BulletOption.F( e, "stopInterval" );
          md.fireInterval = BulletOption.F( e, "fireInterval" );
          md.bulletLevel = BulletLevel.ReadLevels( e );
          _dict[ md.name ] = md;
        }
      }
      return _dict;
    }
  }
}
