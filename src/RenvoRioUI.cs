/*
 * At start it shows googleIcon and hides iosIcon; the button handler logs its name and opens a
 * fixed store developer page through Application.OpenURL.
 */
using UnityEngine;

public class RenvoRioUI : MonoBehaviour {

  public RectTransform rt;

  public GameObject googleIcon;
  public GameObject iosIcon;

	// Use this for initialization
	void Start () {
    googleIcon.SetActive( true );
    iosIcon.SetActive( false );
	}

  public void ButtonAct_RenvoRio()
  {
    Debug.Log( "ButtonAct_RenvoRio" );
    Application.OpenURL( "http://play.google.com/store/apps/dev?id=DEVELOPER_ID" );
  }
}
