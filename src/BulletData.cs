using UnityEngine;
using System.Collections.Generic;
using System.Xml;

/// <summary>
/// Gun tables from Resources/BulletData.xml by key (bd###, bpd### in power mode, and subbd###,
/// subbpd### for ships with secondary guns): shot interval, burst and pause times, and levels 1-8.
/// </summary>
public class BulletData : ScriptableObject
{
  static Dictionary<string, BulletData> _dict;

  public float interval;
  public float stopInterval;
  public float fireInterval;
  public BulletLevel[] bulletLevel;

  public static Dictionary<string, BulletData> dict
  {
    get { return _dict ?? ( _dict = Load<BulletData>( "BulletData" ) ); }
  }

  /// <summary>
  /// The weapon entries of a table in Resources, by key.
  /// </summary>
  protected static Dictionary<string, T> Load<T>( string table ) where T : BulletData
  {
    Dictionary<string, T> result = new Dictionary<string, T>();
    XmlDocument xmlDoc = new XmlDocument();
    xmlDoc.LoadXml( Resources.Load<TextAsset>( table ).text );
    foreach ( XmlElement e in xmlDoc.DocumentElement.GetElementsByTagName( "weapon" ) )
    {
      T bd = ScriptableObject.CreateInstance<T>();
      bd.name = e.GetAttribute( "key" );
      bd.interval = BulletOption.ReadFloat( e, "interval" );
      bd.stopInterval = BulletOption.ReadFloat( e, "stopInterval" );
      bd.fireInterval = BulletOption.ReadFloat( e, "fireInterval" );
      bd.bulletLevel = BulletLevel.ReadLevels( e );
      result[ bd.name ] = bd;
    }
    return result;
  }
}
