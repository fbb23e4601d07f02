/*
 * Keeps the last awakened instance in Instance so loading code can set the gauge's fill.
 */
using UnityEngine;
using UnityEngine.UI;

// The loading screen's progress gauge.
public class SceneTransition : MonoBehaviour
{
  public static SceneTransition Instance;

  public Image gauge;

  void Awake()
  {
    Instance = this;
  }

  public void SetGauge( float value )
  {
    gauge.fillAmount = value;
  }
}
