using UnityEngine;

// The player's control state during a run.
public class PlayerControl : MonoBehaviour
{
  public static PlayerControl Instance;

  public DCAction<bool> OnControllChange = new DCAction<bool>();

  bool isControll;
  // Time of the last touch of a two-touch exit; 0 = no touch pending.
  float twoTouchTime;

  public bool IsControll
  {
    get { return isControll; }
    set
    {
      isControll = value;
      OnControllChange.doAction( value );
    }
  }

  void Awake()
  {
    Instance = this;
  }

  public void PlayerDestruction()
  {
    GameObject player = GameObject.FindWithTag( "Player" );
    if( player )
      player.GetComponent<PlaneManager>().Destruction();
  }

  public void InitTwoTouchTime()
  {
    twoTouchTime = 0;
  }
}
