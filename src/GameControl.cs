using UnityEngine;

// The game's main controller: holds the main FSM and analytics, and pauses the game.
public class GameControl : MonoBehaviour
{
  public static GameControl Instance;
  public static readonly DCAction<bool> OnPause = new DCAction<bool>();

  public PlayMakerFSM fsm;
  public GoogleAnalyticsV4 googleAnalytics;
  public bool exitMenuIsPop;

  void Awake()
  {
    Instance = this;
    if( fsm == null )
      fsm = GetComponent<PlayMakerFSM>();
    if( googleAnalytics == null )
      googleAnalytics = GetComponent<GoogleAnalyticsV4>();
  }

  public static void PauseGame()
  {
    Time.timeScale = 0;
    OnPause.doAction( true );
  }

  public static void ResumeGame()
  {
    Time.timeScale = 1;
    OnPause.doAction( false );
  }
}
