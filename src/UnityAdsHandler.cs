using UnityEngine;
using UnityEngine.Advertisements;
using System;

// Unity Ads rewarded video. Callback (type, success): type 0 = no ad, 1 = shown; success when watched to the end.
public class UnityAdsHandler : MonoBehaviour
{
  public static UnityAdsHandler Instance;

  public string gameId = "1000000";

  void Awake()
  {
    Instance = this;
  }

  void Start()
  {
    Advertisement.Initialize( gameId );
  }

  public void ShowRewardedAd( Action<int, bool> callback )
  {
    if( !Advertisement.IsReady() )
    {
      callback( 0, false );
      return;
    }
    ShowOptions options = new ShowOptions();
    options.resultCallback = ( ShowResult result ) =>
    {
      if( result == ShowResult.Failed )
        callback( 0, false );
      else
        callback( 1, result == ShowResult.Finished );
    };
    Advertisement.Show( options );
  }
}
