/*
 * On every pointer release over the slider, records its value and sends msg to target via
 * SendMessage.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class SliderOnPointUp : MonoBehaviour, IPointerUpHandler 
{
  public GameObject target;
  public string msg;

  private Slider slider;
  private float oldValue;
 
  void Start () 
  {
    slider = GetComponent<Slider>();
    oldValue = slider.value;
  }

  public void OnPointerUp(PointerEventData eventData)
  {
    if (slider.value != oldValue)
    {
      oldValue = slider.value;
    }
    // Sent even when the value did not change.
    target.SendMessage(msg);
  }

}
