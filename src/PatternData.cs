/*
 * Builds, on first use, a map from pattern id to an enemy setup read from
 * Resources/PatternData.xml: hp, a path offset and the ordered path legs. Later reads return the
 * same map.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;

/// <summary>
/// Enemy patterns by id from Resources/PatternData.xml.
/// </summary>
public static class PatternData
{
  static Dictionary<int, PatternOption> _dict;

  public static Dictionary<int, PatternOption> dict
  {
    get
    {
      if ( _dict == null )
      {
        _dict = new Dictionary<int, PatternOption>();
        XmlDocument xmlDoc = new XmlDocument();
        xmlDoc.LoadXml( Resources.Load<TextAsset>( "PatternData" ).text );
        foreach ( XmlElement e in xmlDoc.DocumentElement.GetElementsByTagName( "option" ) )
        {
          PatternOption op = new PatternOption();
          // hp and id must be integers, and autoReverse and isRepeat must be true or false;
          // anything else, or a missing one, throws out of the getter.
          op.hp = int.Parse( e.GetAttribute( "hp" ) );
          // Missing x, y or z read as 0.
          op.enemyPosition = new Vector3( BulletOption.ReadFloat( e, "x" ), BulletOption.ReadFloat( e, "y" ), BulletOption.ReadFloat( e, "z" ) );
          XmlNodeList items = e.GetElementsByTagName( "pattern" );
          op.pattern = new PatternItem[ items.Count ];
          for ( int i = 0; i < items.Count; i++ )
          {
            XmlElement p = (XmlElement)items[ i ];
            op.pattern[ i ] = new PatternItem();
            op.pattern[ i ].patternName = p.GetAttribute( "patternName" );
            op.pattern[ i ].patternSpeed = BulletOption.ReadFloat( p, "patternSpeed" );
            op.pattern[ i ].autoReverse = bool.Parse( p.GetAttribute( "autoReverse" ) );
            op.pattern[ i ].isRepeat = bool.Parse( p.GetAttribute( "isRepeat" ) );
          }
          // A repeated id keeps the last entry.
          _dict[ int.Parse( e.GetAttribute( "id" ) ) ] = op;
        }
      }
      return _dict;
    }
  }
}
