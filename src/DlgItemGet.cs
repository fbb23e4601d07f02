using UnityEngine;
using UnityEngine.UI;
using System;

// The item-get dialog ("dlg-itemGet-*" prefabs): shows the amount got, calls back when closed.
public class DlgItemGet : MonoBehaviour
{
  public Text amountText;
  Action onClose;

  public void Init( int amount, Action onClose )
  {
    amountText.text = "x" + amount;
    this.onClose = onClose;
  }

  public void Close()
  {
    Action action = onClose;
    onClose = null;
    Destroy( gameObject );
    if( action != null )
      action();
  }
}
