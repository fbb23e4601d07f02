using UnityEngine;
using System.Globalization;
using System.Xml;

/// <summary>
/// The app's fixed values from Resources/AppData.xml (costs, banner flag, stage table) and the
/// stage button sprites, made when a stage page needs them.
/// </summary>
public class AppData : MonoBehaviour
{
  public static AppData Instance;

  public int shieldCost;
  public int resurrection1Cost;
  public int resurrection2Cost;
  public bool banner;
  public AppStageData[] stageData;

  Sprite[] onSprites;
  Sprite[] offSprites;

  public Sprite[] stageOnSprite { get { return StageSprites( ref onSprites, "on" ); } }
  public Sprite[] stageOffSprite { get { return StageSprites( ref offSprites, "off" ); } }

  void Awake()
  {
    if ( Instance != null )
    {
      Destroy( this.gameObject );
      return;
    }
    Instance = this;
    Load();
  }

  void OnDestroy()
  {
    if ( Instance == this ) Instance = null;
  }

  void Load()
  {
    XmlDocument xmlDoc = new XmlDocument();
    xmlDoc.LoadXml( Resources.Load<TextAsset>( "AppData" ).text );
    XmlElement root = xmlDoc.DocumentElement;

    shieldCost = int.Parse( root.GetAttribute( "shieldCost" ) );
    resurrection1Cost = int.Parse( root.GetAttribute( "resurrection1Cost" ) );
    resurrection2Cost = int.Parse( root.GetAttribute( "resurrection2Cost" ) );
    banner = bool.Parse( root.GetAttribute( "banner" ) );

    XmlNodeList stages = root.GetElementsByTagName( "stage" );
    stageData = new AppStageData[ stages.Count ];
    for ( int i = 0; i < stages.Count; i++ )
    {
      XmlElement e = (XmlElement)stages[ i ];
      AppStageData sd = new AppStageData();
      sd.bonusCoinNum = int.Parse( e.GetAttribute( "bonusCoinNum" ) );
      sd.baseDamage = int.Parse( e.GetAttribute( "baseDamage" ) );
      string[] order = e.GetAttribute( "patternOrder" ).Split( ',' );
      sd.patternOrder = new int[ order.Length ];
      for ( int k = 0; k < order.Length; k++ )
      {
        sd.patternOrder[ k ] = int.Parse( order[ k ], CultureInfo.InvariantCulture );
      }
      stageData[ i ] = sd;
    }
  }

  /// <summary>
  /// Makes the missing sprites (blank placeholders named like "stage01_on"), one per stage.
  /// </summary>
  Sprite[] StageSprites( ref Sprite[] sprites, string kind )
  {
    if ( sprites == null ) sprites = new Sprite[ stageData.Length ];
    for ( int i = 0; i < sprites.Length; i++ )
    {
      if ( sprites[ i ] != null ) continue;
      sprites[ i ] = Sprite.Create( new Texture2D( 1, 1 ), new Rect( 0, 0, 1, 1 ), new Vector2( 0.5f, 0.5f ) );
      sprites[ i ].name = string.Format( "stage{0:00}_{1}", i + 1, kind );
    }
    return sprites;
  }

  /// <summary>
  /// Drops the stage sprites; they are made again when a page next needs them.
  /// </summary>
  public void UnloadStageSprite()
  {
    if ( onSprites != null ) System.Array.Clear( onSprites, 0, onSprites.Length );
    if ( offSprites != null ) System.Array.Clear( offSprites, 0, offSprites.Length );
  }
}
