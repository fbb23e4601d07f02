using System.Xml;

/// <summary>
/// The shots one weapon level fires together.
/// </summary>
public class BulletLevel
{
  public BulletOption[] option;

  /// <summary>
  /// The level elements of a weapon entry, in order (level 1 first).
  /// </summary>
  public static BulletLevel[] ReadLevels( XmlElement weapon )
  {
    XmlNodeList levels = weapon.GetElementsByTagName( "level" );
    BulletLevel[] result = new BulletLevel[ levels.Count ];
    for ( int i = 0; i < levels.Count; i++ )
    {
      XmlNodeList ops = ( (XmlElement)levels[ i ] ).GetElementsByTagName( "option" );
      result[ i ] = new BulletLevel();
      result[ i ].option = new BulletOption[ ops.Count ];
      for ( int k = 0; k < ops.Count; k++ )
      {
        result[ i ].option[ k ] = BulletOption.Read( (XmlElement)ops[ k ] );
      }
    }
    return result;
  }
}
