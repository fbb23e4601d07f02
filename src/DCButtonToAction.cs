using UnityEngine;

// Base of button scripts: a click on this object's Button runs ButtonAct.
public class DCButtonToAction : MonoBehaviour
{
  void Awake()
  {
    UnityEngine.UI.Button button = GetComponent<UnityEngine.UI.Button>();
    if( button != null )
      button.onClick.AddListener( ButtonAct );
  }

  public virtual void ButtonAct()
  {
  }
}
