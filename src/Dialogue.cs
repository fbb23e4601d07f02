/*
 * Fills a message dialog's texts and buttons in Init and keeps both callbacks; OK or cancel then
 * plays the close sound, destroys the dialog and runs the chosen callback.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

// The message dialog ("dlg" prefab): shows its texts and calls back the chosen button.
public class Dialogue : MonoBehaviour
{
  public Text titleText;
  public Image iconImage;
  public Text msgText;
  public Text okText;
  public GameObject cancelButton;

  Action okAction;
  Action cancelAction;
  string closeSound;

  public void Init( string title, Sprite icon, string msg, string ok, Action okAction, Action cancelAction, bool showCancel, string openSound, string closeSound )
  {
    if( titleText )
      titleText.text = title;
    if( iconImage )
    {
      // The icon is hidden when none is given.
      iconImage.gameObject.SetActive( icon != null );
      iconImage.sprite = icon;
    }
    msgText.text = msg;
    if( okText )
      okText.text = ok;
    if( cancelButton )
      cancelButton.SetActive( showCancel );
    this.okAction = okAction;
    this.cancelAction = cancelAction;
    this.closeSound = closeSound;
    if( !string.IsNullOrEmpty( openSound ) )
      DCUtility.soundPopAtOrigin( openSound );
  }

  public void OnOk()
  {
    Close( okAction );
  }

  public void OnCancel()
  {
    Close( cancelAction );
  }

  void Close( Action action )
  {
    // Both callbacks are cleared first, so a second click before the object is gone runs no
    // callback.
    okAction = null;
    cancelAction = null;
    if( !string.IsNullOrEmpty( closeSound ) )
      DCUtility.soundPopAtOrigin( closeSound );
    Destroy( gameObject );
    // The callback runs after Destroy is asked for, and the object stays until the frame ends.
    if( action != null )
      action();
  }
}
