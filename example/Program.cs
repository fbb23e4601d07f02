// The start: plays the engine's part for the game's first scene. It makes the objects that live
// for the whole game, as the scene holds them, runs a few seconds of frames and prints what the
// game logged: the save loaded through SaveDataPlugin (the starter save on a first run) and the
// ads preloading.
using System;
using UnityEngine;

static class Program
{
  static void Main()
  {
    new GameObject( "StartFlag" ).AddComponent<StartFlag>();
    new GameObject( "DataClass" ).AddComponent<DataClass>();
    new GameObject( "SaveDataManager" ).AddComponent<SaveDataManager>();
    new GameObject( "SettingData" ).AddComponent<SettingData>();
    new GameObject( "AppData" ).AddComponent<AppData>();

    // The main FSM, waiting on its title state.
    GameObject game = new GameObject( "GameControl" );
    game.AddComponent<PlayMakerFSM>().Fsm.AddState( "title" );
    game.AddComponent<GoogleAnalyticsV4>();
    game.AddComponent<GameControl>();

    new GameObject( "AdmobHandler" ).AddComponent<AdmobHandler>();
    new GameObject( "UnityAdsHandler" ).AddComponent<UnityAdsHandler>();
    new GameObject( "PurchaseHandler" ).AddComponent<PurchaseHandler>();
    new GameObject( "PrefabProvider" ).AddComponent<PrefabProvider>();
    new GameObject( "SpriteProvider" ).AddComponent<SpriteProvider>();
    new GameObject( "AudioProvider" ).AddComponent<AudioProvider>();
    new GameObject( "GameObjectProvider" ).AddComponent<GameObjectProvider>();

    Host.RunSeconds( 3f );

    UserData ud = DataClass.Instance.userData;
    Console.WriteLine( "Save loaded: ship " + ud.Lastship + ", stage " + ud.Laststage + ", wing " + ud.Wing );
  }
}
