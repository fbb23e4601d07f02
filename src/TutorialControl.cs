using UnityEngine;

// The tutorial: its FSM runs the tutorial steps.
public class TutorialControl : MonoBehaviour
{
  public static TutorialControl Instance;

  public PlayMakerFSM fsm;

  void Awake()
  {
    Instance = this;
    if( fsm == null )
      fsm = GetComponent<PlayMakerFSM>();
  }
}
