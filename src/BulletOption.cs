using UnityEngine;
using System.Globalization;
using System.Xml;

/// <summary>
/// One shot of a weapon level: delay (for the laser ship, the laser width), bullet and muzzle-fx
/// prefab names, muzzle index, fx offset and angle, and the bullet's speed and power.
/// </summary>
public class BulletOption
{
  public float fireDelay;
  public string bulletName;
  public string bulletFireFxName;
  public int respawnID;
  public Vector2 pos;
  public float angle;
  public float speed;
  public int pow;

  public static BulletOption Read( XmlElement e )
  {
    BulletOption op = new BulletOption();
    op.fireDelay = ReadFloat( e, "fireDelay" );
    op.bulletName = e.GetAttribute( "bulletName" );
    op.bulletFireFxName = e.GetAttribute( "bulletFireFxName" );
    op.respawnID = (int)ReadFloat( e, "respawnID" );
    op.pos = new Vector2( ReadFloat( e, "x" ), ReadFloat( e, "y" ) );
    op.angle = ReadFloat( e, "angle" );
    op.speed = ReadFloat( e, "speed" );
    op.pow = (int)ReadFloat( e, "pow" );
    return op;
  }

  /// <summary>
  /// A number attribute of a table entry; an absent one reads as 0.
  /// </summary>
  public static float ReadFloat( XmlElement e, string name )
  {
    if ( !e.HasAttribute( name ) ) return 0f;
    return float.Parse( e.GetAttribute( name ), CultureInfo.InvariantCulture );
  }
}
