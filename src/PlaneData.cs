/*
 * Reads the ship table on first use into a list indexed from 0 in document order, each entry with
 * hp, a destruction effect path and a dodge chance.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;

/// <summary>
/// The ships (0-based) from Resources/PlaneData.xml.
/// </summary>
public static class PlaneData
{
  static List<PlaneInfo> _list;

  public static List<PlaneInfo> list
  {
    get
    {
      if ( _list == null )
      {
        _list = new List<PlaneInfo>();
        XmlDocument xmlDoc = new XmlDocument();
        xmlDoc.LoadXml( Resources.Load<TextAsset>( "PlaneData" ).text );
        foreach ( XmlElement e in xmlDoc.DocumentElement.GetElementsByTagName( "plane" ) )
        {
          PlaneInfo info = new PlaneInfo();
          // hp must be an integer; a missing dodge reads as 0, and a missing effect path as an
          // empty string.
          info.hp = int.Parse( e.GetAttribute( "hp" ) );
          info.destructionFxResources = e.GetAttribute( "destructionFxResources" );
          info.dodge = BulletOption.ReadFloat( e, "dodge" );
          _list.Add( info );
        }
      }
      return _list;
    }
  }
}
