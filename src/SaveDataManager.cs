/*
 * Holds the saved game state as string-to-string dictionaries and moves it between
 * DataClass.Instance.userData and an XML string. There is one dictionary for the player, one per
 * stage, bought plane and inventory slot, and one for settings. Saving runs UserData2SaveData to
 * fill the dictionaries, ParseXML to build the XML and SaveDataPlugin.SaveData to hand it over.
 * Loading goes through LoadConf, which parses the XML into the dictionaries and then calls
 * SaveData2UserData to parse each string back into userData. The key arrays fix both the attribute
 * names written and those required on reading, and any key never set is written and read as "0".
 */
using UnityEngine;
using System;
using System.Xml;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;

public class SaveDataManager : MonoBehaviour
{
  /// <summary>
  /// Set by the first instance to wake; any later instance destroys its own game object in Awake.
  /// </summary>
  public static SaveDataManager Instance;

  public Dictionary<string, string> player;
  /// <summary>
  /// Arrays sized in DataInit; index i is written as the element named with i + 1, so stage[0]
  /// becomes stage1.
  /// </summary>
  public Dictionary<string, string>[] stage;
  public Dictionary<string, string>[] buyplane;
  public Dictionary<string, string>[] inventory;
  public Dictionary<string, string> conf;

  /// <summary>
  /// LoadConf requires each of these names as an attribute on Player1; "new" is saved and loaded
  /// but never copied to or from userData.
  /// </summary>
  string[] playerKey = { "new", "difficulty", "score", "planeno", "life", "maxlife", "attack", "nattack", "icshield", "ichp", "icattack", "icsapower", "icsarecovery", "icshieldrecovery", "icallstage", "laststage", "lastship", "powerlevel", "shield", "resurrection" };
  /// <summary>
  /// Six attributes per stage element; a missing stage element loads as all zeros.
  /// </summary>
  string[] stageKey = { "on", "play", "hour", "minute", "second", "score" };
  string[] buyplaneKey = { "plane", "primaryweaponlv", "secondlyweaponlv" };
  /// <summary>
  /// Each inventory element carries just this one attribute.
  /// </summary>
  string inventoryKey = "slot";
  /// <summary>
  /// Attribute names on the conf element, all required by LoadConf; "TodayAd" keeps its capital
  /// letters while the userData field is todayAd.
  /// </summary>
  string[] confKey = { "vibration", "ncontrol", "coin", "wing", "hardmode", "sprofile", "quality", "first", "banner", "firstCoin", "TodayAd", "sound", "effect" };

  /// <summary>
  /// When true, Start neither resets DataClass nor loads saved data.
  /// </summary>
  public bool isTest = false;

  void Awake()
  {
    // Keeps a single manager: a duplicate removes its whole game object before touching the plugin
    // or the dictionaries.
    if ( Instance != null )
    {
      Destroy( this.gameObject );
      return;
    }
    else
    {
      Instance = this;
      SaveDataPlugin.Initialize( this.gameObject.name );

      DataInit();
    }
  }

  void Start() 
  {
    if ( isTest ) return;

    if ( Instance != null )
    {
      // Resets DataClass before LoadData, so if nothing is loaded the game keeps those initial
      // values.
      DataClass.Instance.DataInit();
      LoadData();
    }
  }

  /// <summary>
  /// Allocates empty dictionaries; the array lengths decide how many stage, buyplane and inventory
  /// elements ParseXML writes.
  /// </summary>
  private void DataInit()
  {
    player = new Dictionary<string, string>();

    // 44 stages, 7 planes and 8 slots; LoadConf reads as many. XML elements are numbered from 1,
    // so index 0 is "stage1".
    stage = new Dictionary<string, string>[44];
    buyplane = new Dictionary<string, string>[7];
    inventory = new Dictionary<string, string>[8];

    conf = new Dictionary<string, string>();

    for ( int i = 0; i < stage.Length; i++ )
    {
      stage[i] = new Dictionary<string, string>();
    }

    for ( int i = 0; i < buyplane.Length; i++ )
    {
      buyplane[i] = new Dictionary<string, string>();
    }

    for ( int i = 0; i < inventory.Length; i++ )
    {
      inventory[i] = new Dictionary<string, string>();
    }
  }

  /// <summary>
  /// Forwards msg to SaveDataPlugin.TestMethod unchanged.
  /// </summary>
  public void SendTestMessage( string msg )
  {
    SaveDataPlugin.TestMethod( msg );
  }

  /// <summary>
  /// In the Windows editor LoadConf gets an empty string and returns at once, so the dictionaries
  /// and userData keep their initial values. On other platforms loading is left to
  /// SaveDataPlugin.LoadSaveData.
  /// </summary>
  public void LoadData()
  {
    if ( Application.platform == RuntimePlatform.WindowsEditor )
    {
      LoadConf( String.Empty );
      return;
    }
    
    SaveDataPlugin.LoadSaveData(); 
  }

  #region XML

  /// <summary>
  /// Builds the save XML under an AstroWings root carrying ver. A Player1 element takes its
  /// attributes from playerKey and holds stage1 to stage44, buyplane1 to buyplane7 and inventory1
  /// to inventory8 as children, with a conf element beside it. Values are read through the Get*Dic
  /// methods, so a key never set comes out as "0".
  /// </summary>
  private string ParseXML()
  {
    XmlDocument xmlDoc = new XmlDocument();
    // ver records Application.version; LoadConf only logs it.
    xmlDoc.LoadXml( "<AstroWings ver=\"" + Application.version + "\" ></AstroWings>" );

    XmlAttribute attribute;

    //-------------------------------

    XmlElement nodePlayer = xmlDoc.CreateElement( "Player1" );

    for ( int i = 0; i < playerKey.Length; i++ )
    {
      attribute = xmlDoc.CreateAttribute( playerKey[ i ] );
      attribute.Value = GetPlayerDic( playerKey[ i ] );

      nodePlayer.Attributes.Append( attribute );
    }



    //-----------------------------

    XmlElement stageNode;
    for ( int i = 0; i < stage.Length; i++ )
    {
      // Element names count from 1, so index 0 becomes stage1 and index 43 becomes stage44.
      stageNode = xmlDoc.CreateElement( "stage" + ( i + 1 ) );

      for ( int k = 0; k < stageKey.Length; k++ )
      {
        attribute = xmlDoc.CreateAttribute( stageKey[ k ] );
        attribute.Value = GetStageDic( i, stageKey[ k ] );
        stageNode.Attributes.Append( attribute );
      }

      nodePlayer.AppendChild( stageNode );
    }
    //-----------------------------

    XmlElement buyplaneNode;
    for ( int i = 0; i < buyplane.Length; i++ )
    {
      buyplaneNode = xmlDoc.CreateElement( "buyplane" + ( i + 1 ) );

      for ( int k = 0; k < buyplaneKey.Length; k++ )
      {
        attribute = xmlDoc.CreateAttribute( buyplaneKey[ k ] );
        attribute.Value = GetBuyplaneDic( i, buyplaneKey[ k ] );
        buyplaneNode.Attributes.Append( attribute );
      }

      nodePlayer.AppendChild( buyplaneNode );
    }
    //-----------------------------

    XmlElement inventoryNode;
    for ( int i = 0; i < inventory.Length; i++ )
    {
      inventoryNode = xmlDoc.CreateElement( "inventory" + ( i + 1 ) );

      attribute = xmlDoc.CreateAttribute( inventoryKey );
      attribute.Value = GetInventoryDic( i, inventoryKey );
      inventoryNode.Attributes.Append( attribute );

      nodePlayer.AppendChild( inventoryNode );
    }

    // Player1 joins the document only after all its children are added; conf is appended after it
    // as its sibling.
    xmlDoc.DocumentElement.AppendChild( nodePlayer );
    //-----------------------------

    XmlElement confNode = xmlDoc.CreateElement( "conf" );

    for ( int i = 0; i < confKey.Length; i++ )
    {
      attribute = xmlDoc.CreateAttribute( confKey[ i ] );
      attribute.Value = GetConfDic( confKey[ i ] );

      confNode.Attributes.Append( attribute );
    }

    xmlDoc.DocumentElement.AppendChild( confNode );

    // Returns the whole document as one string with no XML declaration.
    return xmlDoc.OuterXml;
  }

  void SaveXMLData()
  {
    SaveDataPlugin.SaveData( ParseXML() );
  }

  /// <summary>
  /// Writes a fixed starter set through the same path as a normal save: plane and primaryweaponlv
  /// set to 1 for buyplane indexes 0 and 1 (buyplane1 and buyplane2), wing 10000, and a few player
  /// values. Every key not set here is written with its current dictionary value, or "0".
  /// </summary>
  public void SaveFakeData()
  {
    AddPlayerDic( "lastship", "1" );
    AddPlayerDic( "powerlevel", "1" );
    // The leading space still reads back as 1, because Convert.ToSingle parses with
    // NumberStyles.Float, which allows leading white space.
    AddPlayerDic( "attack", " 1.0" );
    AddPlayerDic( "maxlife", "100" );
    AddPlayerDic( "life", "100" );
    AddPlayerDic( "planeno", "1" );

    AddBuyplaneDic( 0, "primaryweaponlv", "1" );
    AddBuyplaneDic( 0, "plane", "1" );

    AddBuyplaneDic( 1, "primaryweaponlv", "1" );
    AddBuyplaneDic( 1, "plane", "1" );

    AddConfDic( "wing", "10000" );
    AddConfDic( "first", "1" );
    AddConfDic( "banner", "1" );

    SaveXMLData();
  }

  /// <summary>
  /// Copies userData into the dictionaries first, so the XML reflects the current game state.
  /// </summary>
  public void SaveUserData()
  {
    Debug.Log("===================>  SaveUserData  <==========================");
    UserData2SaveData();
    SaveXMLData();
  }
  #endregion

  #region XML_PARSER

  /// <summary>
  /// Same conversion as SaveUserData, but returns the XML string instead of passing it to the
  /// plugin.
  /// </summary>
  public string GetXmlUserData()
  {
    UserData2SaveData();
    return ParseXML();
  }

  /// <summary>
  /// Parses a save string into the dictionaries and, when DataClass exists, on into userData; a
  /// null or empty string changes nothing. Apart from stage elements, every element and attribute
  /// named by the key arrays must be present. A missing one leaves a null node or attribute, and
  /// the access throws after the dictionaries have been partly overwritten.
  /// </summary>
  public void LoadConf( string strXML )
  {
    if ( String.IsNullOrEmpty( strXML ) ) return;

    XmlDocument xmlDoc = new XmlDocument();
    // With no resolver, references to external DTDs or entities in the string are not fetched.
    xmlDoc.XmlResolver = null;

      xmlDoc.LoadXml( strXML );
      XmlNodeList xnList;

      xnList = xmlDoc.GetElementsByTagName( "AstroWings" );
      // Expects the root element AstroWings with a ver attribute.
      Debug.Log( "ver : " + xnList[ 0 ].Attributes[ "ver" ].Value );

      //-----------------------------

      xnList = xmlDoc.GetElementsByTagName( "Player1" );
      for ( int i = 0; i < playerKey.Length; i++ )
      {
        AddPlayerDic( playerKey[ i ], xnList[ 0 ].Attributes[ playerKey[ i ] ].Value );
      }
      
      //-----------------------------
      for ( int i = 0; i < stage.Length; i++ )
      {
          // GetElementsByTagName matches the whole name, so stage1 does not also match stage10.
          xnList = xmlDoc.GetElementsByTagName("stage" + (i + 1));

          if (xnList.Count > 0)
          {
              for (int k = 0; k < stageKey.Length; k++)
              {
                  AddStageDic(i, stageKey[k], xnList[0].Attributes[stageKey[k]].Value);
              }
          }
          else
          {
              // The log uses the zero-based i, so a missing stage5 is reported as stage4; all six
              // keys for that stage are then set to 0.
              Debug.Log("stage" + i + " - is null!");

              for (int k = 0; k < stageKey.Length; k++)
              {
                  AddStageDic(i, stageKey[k], 0);
              }
          }
      }
      //-----------------------------

      for ( int i = 0; i < buyplane.Length; i++ )
      {
        // Unlike stages, each buyplane element and all three of its attributes must exist.
        xnList = xmlDoc.GetElementsByTagName( "buyplane" + ( i + 1 ) );
        for ( int k = 0; k < buyplaneKey.Length; k++ )
        {
          AddBuyplaneDic( i, buyplaneKey[ k ], xnList[ 0 ].Attributes[ buyplaneKey[ k ] ].Value );
        }
      }
      //-----------------------------

      for ( int i = 0; i < inventory.Length; i++ )
      {
        xnList = xmlDoc.GetElementsByTagName( "inventory" + ( i + 1 ) );
        // Each inventory element must exist with its slot attribute.
        AddInventoryDic( i, inventoryKey, xnList[ 0 ].Attributes[ inventoryKey ].Value );
      }


      //-----------------------------

      xnList = xmlDoc.GetElementsByTagName( "conf" );
      for ( int i = 0; i < confKey.Length; i++ )
      {
        // conf must exist and carry every name in confKey.
        AddConfDic( confKey[ i ], xnList[ 0 ].Attributes[ confKey[ i ] ].Value );
      }

    // Without DataClass, the loaded values stay only in the dictionaries.
    if ( DataClass.Instance != null )
    {
      SaveData2UserData();
    }
  }

  /// <summary>
  /// 작성중인 XML 트리 Key, Value 값
  /// </summary>
  /// <param name="key"></param>  키 
  /// <param name="value"></param> 밧류
  // PLAYER DICTIONARY
  // 이것은 나중에 들어온 값으로 value를 업데이트 한다.
  public void AddPlayerDic( string key, string value )
  {
    // Recreates the dictionary if it is null, so writes never depend on DataInit having run.
    if ( player == null )
    {
      player = new Dictionary<string, string>();
    }

    if ( player.ContainsKey( key ) )
    {
      player[ key ] = value;
    }
    else
    {
      player.Add( key, value );
    }
  }
  public void AddPlayerDic( string key, int value )
  {
    // Integers are stored with ToString, and SaveData2UserData reads them back with int.Parse or
    // long.Parse.
    AddPlayerDic( key, value.ToString() );
  }
  public void AddPlayerDic( string key, long value )
  {
    AddPlayerDic( key, value.ToString() );
  }
  public void AddPlayerDic( string key, float value )
  {
    // Formatted with the invariant culture; Convert.ToSingle in SaveData2UserData reads it back
    // with the invariant culture too, so a change of device locale does not alter the value.
    AddPlayerDic( key, value.ToString( CultureInfo.InvariantCulture ) );
  }

  // CONF DICTIONARY
  public void AddConfDic( string key, int value )
  {
    AddConfDic( key, value.ToString() );
  }

  public void AddConfDic( string key, string value )
  {
    // Created on demand like player and upserted the same way: a later value for a key replaces
    // the earlier one.
    if ( conf == null )
    {
      conf = new Dictionary<string, string>();
    }

    if ( conf.ContainsKey( key ) )
    {
      conf[ key ] = value;
    }
    else
    {
      conf.Add( key, value );
    }
  }

  // STAGE DICTIONARY
  public void AddStageDic( int index, string key, string value )
  {
    // An index at or past the array length is ignored without a warning; index 44, for example, is
    // dropped for the 44 stages.
    if ( stage.Length <= index ) return;
    if ( stage[ index ] == null )
    {
      // Fills a null slot so the upsert below always has a dictionary.
      stage[ index ] = new Dictionary<string, string>();
    }

    if ( stage[ index ].ContainsKey( key ) )
    {
      stage[ index ][ key ] = value;
    }
    else
    {
      stage[ index ].Add( key, value );
    }
  }
  public void AddStageDic( int index, string key, int value )
  {
    AddStageDic( index, key, value.ToString() );
  }

  // BUYPLANE DICTIONARY
  public void AddBuyplaneDic( int index, string key, string value )
  {
    // Out-of-range plane indexes are ignored the same way, so at most seven planes are kept.
    if ( buyplane.Length <= index ) return;
    if ( buyplane[ index ] == null )
    {
      buyplane[ index ] = new Dictionary<string, string>();
    }

    if ( buyplane[ index ].ContainsKey( key ) )
    {
      buyplane[ index ][ key ] = value;
    }
    else
    {
      buyplane[ index ].Add( key, value );
    }
  }
  public void AddBuyplaneDic( int index, string key, int value )
  {
    AddBuyplaneDic( index, key, value.ToString() );
  }

  // INVENTORY DICTIONARY
  public void AddInventoryDic( int index, string key, string value )
  {
    // Only the eight inventory slots are kept; higher indexes are dropped.
    if ( inventory.Length <= index ) return;

    if ( inventory[ index ] == null )
    {
      inventory[ index ] = new Dictionary<string, string>();
    }

    if ( inventory[ index ].ContainsKey( key ) )
    {
      inventory[ index ][ key ] = value;
    }
    else
    {
      inventory[ index ].Add( key, value );
    }
  }
  public void AddInventoryDic( int index, string key, int value )
  {
    AddInventoryDic( index, key, value.ToString() );
  }



  /// <summary>
  /// A missing key logs a warning and returns "0", which the int and long parses read as zero.
  /// </summary>
  public string GetPlayerDic( string key )
  {
    if ( player == null )
    {
      player = new Dictionary<string, string>();
    }

    if ( player.ContainsKey( key ) )
    {
      return player[ key ];
    }
    else
    {
      Debug.LogWarning( "Player : " + key + " 정보가 없습니다. " );
      return "0";
    }
  }

  /// <summary>
  /// Same fallback as GetPlayerDic: an unknown key gives "0".
  /// </summary>
  public string GetConfDic( string key )
  {
    if ( conf == null )
    {
      conf = new Dictionary<string, string>();
    }

    if ( conf.ContainsKey( key ) )
    {
      return conf[ key ];
    }
    else
    {
      Debug.LogWarning( "Conf : " + key + " 정보가 없습니다. " );
      return "0";
    }
  }

  public string GetStageDic( int index, string key )
  {
    // An index past the array gives "0" with a warning instead of an exception. A
    // userData.stageData longer than 44 therefore still loads, with zeros for the extra stages.
    if ( stage.Length <= index )
    {
      Debug.LogWarning( stage.Length + " 보다 " + index + " 가 높습니다." );
      return "0";
    }

    if ( stage[ index ] == null )
    {
      stage[ index ] = new Dictionary<string, string>();
    }

    if ( stage[ index ].ContainsKey( key ) )
    {
      return stage[ index ][ key ];
    }
    else
    {
      Debug.LogWarning( "Stage" + index + " : " + key + " 정보가 없습니다. " );
      return "0";
    }
  }


  public string GetBuyplaneDic( int index, string key )
  {
    // Same bounds fallback for planes.
    if ( buyplane.Length <= index )
    {
      Debug.LogWarning( buyplane.Length + " 보다 " + index + " 가 높습니다." );
      return "0";
    }


    if ( buyplane[ index ] == null )
    {
      buyplane[ index ] = new Dictionary<string, string>();
    }

    if ( buyplane[ index ].ContainsKey( key ) )
    {
      return buyplane[ index ][ key ];
    }
    else
    {
      Debug.LogWarning( "Buyplane" + index + " : " + key + " 정보가 없습니다. " );
      return "0";
    }
  }


  public string GetInventoryDic( int index, string key )
  {
    // Same bounds fallback for slots.
    if ( inventory.Length <= index )
    {
      Debug.LogWarning( inventory.Length + " 보다 " + index + " 가 높습니다." );
      return "0";
    }

    if ( inventory[ index ] == null )
    {
      inventory[ index ] = new Dictionary<string, string>();
    }

    if ( inventory[ index ].ContainsKey( key ) )
    {
      return inventory[ index ][ key ];
    }
    else
    {
      Debug.LogWarning( "Inventory" + index + " : " + key + " 정보가 없습니다. " );
      return "0";
    }
  }

  /// <summary>
  /// Copies every field of DataClass.Instance.userData into the dictionaries, so userData must
  /// exist. The loops follow the userData array lengths, and the Add*Dic bounds checks drop any
  /// entries past 44 stages, 7 planes or 8 slots. Keys not written here, such as the player key
  /// "new", keep whatever was loaded before.
  /// </summary>
  void UserData2SaveData()
  {
    UserData userData = DataClass.Instance.userData;


    AddPlayerDic( "difficulty", userData.difficulty );
    // score goes through the long overload and is read back with long.Parse.
    AddPlayerDic( "score", userData.score );
    AddPlayerDic( "planeno", userData.planeno );
    AddPlayerDic( "life", userData.life );
    AddPlayerDic( "maxlife", userData.maxlife );
    // attack goes through the float overload and is stored with the invariant culture.
    AddPlayerDic( "attack", userData.attack );
    AddPlayerDic( "nattack", userData.nattack );
    AddPlayerDic( "icshield", userData.icshield );
    AddPlayerDic( "ichp", userData.ichp );
    AddPlayerDic( "icattack", userData.icattack );
    AddPlayerDic( "icsapower", userData.icsapower );
    AddPlayerDic( "icsarecovery", userData.icsarecovery );
    AddPlayerDic( "icshieldrecovery", userData.icshieldrecovery );
    AddPlayerDic( "icallstage", userData.icallstage );
    AddPlayerDic( "laststage", userData.Laststage );
    AddPlayerDic( "lastship", userData.Lastship );
    AddPlayerDic( "powerlevel", userData.Powerlevel );
    AddPlayerDic( "shield", userData.Shield );
    AddPlayerDic( "resurrection", userData.Resurrection );

    // STAGE
    for ( int i = 0; i < userData.stageData.Length; i++ )
    {
      AddStageDic( i, "on", userData.stageData[ i ].On );
      AddStageDic( i, "play", userData.stageData[ i ].play );
      AddStageDic( i, "hour", userData.stageData[ i ].hour );
      AddStageDic( i, "minute", userData.stageData[ i ].minute );
      AddStageDic( i, "second", userData.stageData[ i ].second );
      AddStageDic( i, "score", userData.stageData[ i ].score );
    }

    // BUYPLANE
    for ( int i = 0; i < userData.buyPlaneData.Length; i++ )
    {
      AddBuyplaneDic( i, "plane", userData.buyPlaneData[ i ].Plane );
      AddBuyplaneDic( i, "primaryweaponlv", userData.buyPlaneData[ i ].Primaryweaponlv );
      AddBuyplaneDic( i, "secondlyweaponlv", userData.buyPlaneData[ i ].Secondlyweaponlv );
    }

    // INVENTORY
    // key = "slot", value = userData.inventoryData[ i ].Slot
    for ( int i = 0; i < userData.inventoryData.Length; i++ )
    {
      AddInventoryDic( i, "slot", userData.inventoryData[ i ].Slot );
    }

    AddConfDic( "vibration", userData.vibration );
    AddConfDic( "ncontrol", userData.ncontrol );
    AddConfDic( "coin", userData.Coin );
    AddConfDic( "wing", userData.Wing );
    AddConfDic( "hardmode", userData.hardmode );
    AddConfDic( "sprofile", userData.sprofile );
    AddConfDic( "quality", userData.quality );
    AddConfDic( "first", userData.first );
    AddConfDic( "banner", userData.banner );

    AddConfDic( "firstCoin", userData.firstCoin );

    // Written under "TodayAd" to match confKey and the key SaveData2UserData reads.
    AddConfDic( "TodayAd", userData.todayAd );

    AddConfDic( "sound", userData.sound );
    AddConfDic( "effect", userData.effect );
  }

  /// <summary>
  /// Parses the dictionaries back into userData, doing nothing if userData is null. Every value
  /// must parse as a number; a non-numeric string makes int.Parse throw and leaves userData updated
  /// only up to that field.
  /// </summary>
  void SaveData2UserData()
  {
    if ( DataClass.Instance.userData == null ) return;

    UserData userData = DataClass.Instance.userData;

    userData.difficulty = int.Parse( GetPlayerDic( "difficulty" ) );
    userData.score = long.Parse( GetPlayerDic( "score" ) );
    userData.planeno = int.Parse( GetPlayerDic( "planeno" ) );
    userData.life = int.Parse( GetPlayerDic( "life" ) );
    userData.maxlife = int.Parse( GetPlayerDic( "maxlife" ) );
    userData.attack = Convert.ToSingle( GetPlayerDic( "attack" ), CultureInfo.InvariantCulture );
    userData.nattack = int.Parse( GetPlayerDic( "nattack" ) );
    userData.icshield = int.Parse( GetPlayerDic( "icshield" ) );
    userData.ichp = int.Parse( GetPlayerDic( "ichp" ) );
    userData.icattack = int.Parse( GetPlayerDic( "icattack" ) );
    userData.icsapower = int.Parse( GetPlayerDic( "icsapower" ) );
    userData.icsarecovery = int.Parse( GetPlayerDic( "icsarecovery" ) );
    userData.icshieldrecovery = int.Parse( GetPlayerDic( "icshieldrecovery" ) );
    userData.icallstage = int.Parse( GetPlayerDic( "icallstage" ) );
    userData.Laststage = int.Parse( GetPlayerDic( "laststage" ) );
    userData.Lastship = int.Parse( GetPlayerDic( "lastship" ) );
    userData.Powerlevel = int.Parse( GetPlayerDic( "powerlevel" ) );
    userData.Shield = int.Parse( GetPlayerDic( "shield" ) );
    userData.Resurrection = int.Parse( GetPlayerDic( "resurrection" ) );

    // STAGE
    for ( int i = 0; i < userData.stageData.Length; i++ )
    {
      userData.stageData[ i ].On = int.Parse( GetStageDic( i, "on" ) );
      userData.stageData[ i ].play = int.Parse( GetStageDic( i, "play" ) );
      userData.stageData[ i ].hour = int.Parse( GetStageDic( i, "hour" ) );
      userData.stageData[ i ].minute = int.Parse( GetStageDic( i, "minute" ) );
      userData.stageData[ i ].second = int.Parse( GetStageDic( i, "second" ) );
      userData.stageData[ i ].score = int.Parse( GetStageDic( i, "score" ) );
    }

    // BUYPLANE
    for ( int i = 0; i < userData.buyPlaneData.Length; i++ )
    {
      userData.buyPlaneData[ i ].Plane = int.Parse( GetBuyplaneDic( i, "plane" ) );
      userData.buyPlaneData[ i ].Primaryweaponlv = int.Parse( GetBuyplaneDic( i, "primaryweaponlv" ) );
      userData.buyPlaneData[ i ].Secondlyweaponlv = int.Parse( GetBuyplaneDic( i, "secondlyweaponlv" ) );
    }

    // INVENTORY
    for ( int i = 0; i < userData.inventoryData.Length; i++ )
    {
      userData.inventoryData[ i ].Slot = int.Parse( GetInventoryDic( i, "slot" ) );
    }

    userData.vibration = int.Parse( GetConfDic( "vibration" ) );
    userData.ncontrol = int.Parse( GetConfDic( "ncontrol" ) );
    userData.Coin = int.Parse( GetConfDic( "coin" ) );
    userData.Wing = int.Parse( GetConfDic( "wing" ) );
    userData.hardmode = int.Parse( GetConfDic( "hardmode" ) );
    userData.sprofile = int.Parse( GetConfDic( "sprofile" ) );
    userData.quality = int.Parse( GetConfDic( "quality" ) );
    userData.first = int.Parse( GetConfDic( "first" ) );
    userData.banner = int.Parse( GetConfDic( "banner" ) );

    userData.firstCoin = int.Parse( GetConfDic( "firstCoin" ) );
    userData.todayAd = int.Parse( GetConfDic( "TodayAd" ) );
    userData.sound = int.Parse( GetConfDic( "sound" ) );
    userData.effect = int.Parse( GetConfDic( "effect" ) );
  }
  #endregion
}
