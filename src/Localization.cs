using UnityEngine;
using System.Collections.Generic;
using System.Xml;

/// <summary>
/// UI texts by key from Resources/Localization.xml; an unknown key returns the key itself.
/// </summary>
public static class Localization
{
  static Dictionary<string, string> texts;

  public static string Get( string key )
  {
    if ( texts == null )
    {
      texts = new Dictionary<string, string>();
      XmlDocument xmlDoc = new XmlDocument();
      xmlDoc.LoadXml( Resources.Load<TextAsset>( "Localization" ).text );
      foreach ( XmlElement e in xmlDoc.DocumentElement.GetElementsByTagName( "text" ) )
      {
        texts[ e.GetAttribute( "key" ) ] = e.GetAttribute( "value" );
      }
    }

    string value;
    return texts.TryGetValue( key, out value ) ? value : key;
  }
}
