using UnityEngine;

// The stage storyboard: its FSM runs the stage's flow.
public class StoryboardManager : MonoBehaviour
{
  public static StoryboardManager Instance;

  public PlayMakerFSM fsm;

  void Awake()
  {
    Instance = this;
    if( fsm == null )
      fsm = GetComponent<PlayMakerFSM>();
  }
}
