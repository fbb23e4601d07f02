using UnityEngine;
using System.IO;

/// <summary>
/// The save plug-in: keeps the save XML in a file under Application.persistentDataPath and hands
/// it back to the named object's LoadConf.
/// </summary>
public static class SaveDataPlugin
{
  static string objectName;

  static string FilePath
  {
    get { return Path.Combine( Application.persistentDataPath, "savedata.xml" ); }
  }

  public static void Initialize( string goName )
  {
    objectName = goName;
  }

  public static void TestMethod( string msg )
  {
    Debug.Log( "SaveDataPlugin : " + msg );
  }

  public static void SaveData( string xml )
  {
    Directory.CreateDirectory( Application.persistentDataPath );
    File.WriteAllText( FilePath, xml );
    Debug.Log( "SaveDataPlugin : saved " + FilePath );
  }

  /// <summary>
  /// With no save yet, the object first writes its starter save (SaveFakeData), which is then
  /// loaded.
  /// </summary>
  public static void LoadSaveData()
  {
    GameObject go = GameObject.Find( objectName );
    if ( !File.Exists( FilePath ) )
    {
      Debug.Log( "SaveDataPlugin : no save yet, writing the starter save" );
      go.SendMessage( "SaveFakeData" );
    }
    go.SendMessage( "LoadConf", File.ReadAllText( FilePath ) );
  }
}
