using UnityEngine;

/// <summary>
///  Pause 창이 띄워졌을 때 게임 객체들을 정지 시켜주는 역할
/// </summary>
public class PauseUI : MonoBehaviour {

  public bool setExitFlagEveryUpdate = false;   // 토글 버튼 실험 때문에 생성한 변수. 논리적으로는 false

	/// <summary>
	/// The game's pause state follows this window's visibility: enabling pauses and disabling
	/// resumes. Both sides reset the two-touch timer.
	/// </summary>
	void OnEnable () {
    if ( GameControl.Instance != null )
    {
      GameControl.Instance.exitMenuIsPop = true;	// 팝업renderer가 켜질 때 setting에서 플레이어 조작 방식을 바꾸는 버튼이 작동하지 않도록 설정한다.
      GameControl.PauseGame();
    }

    if ( PlayerControl.Instance != null )
      PlayerControl.Instance.InitTwoTouchTime();
	}

  void Update()
  {
    // When set, the flag is forced back to true every frame while the window is active.
    if ( GameControl.Instance != null && setExitFlagEveryUpdate )
      GameControl.Instance.exitMenuIsPop = true;
  }

  void OnDisable()
  {
    if ( GameControl.Instance != null )
    {
      GameControl.Instance.exitMenuIsPop = false;   //다시 false로 돌려놓자
      GameControl.ResumeGame();
    }
    if ( PlayerControl.Instance != null )
      PlayerControl.Instance.InitTwoTouchTime();
  }

}
