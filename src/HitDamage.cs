using UnityEngine;

// The red hit overlay: shown on a hit, hidden again after a moment.
public class HitDamage : MonoBehaviour
{
  public float showTime = 0.2f;
  float left;

  public void Init()
  {
    left = showTime;
  }

  void Update()
  {
    left -= Time.deltaTime;
    if( left <= 0 )
      gameObject.SetActive( false );
  }
}
