/*
 * Shakes the camera after ShakeCam: its local position wobbles around the saved origin on two sine
 * waves, fading out over shakeTime, then returns there.
 */
using UnityEngine;
using System.Collections;

// The game camera: shakes briefly when the player is hit.
public class CameraControl : MonoBehaviour
{
  public static CameraControl Instance;

  public float shakeTime = 0.3f;
  public float shakePower = 0.2f;

  Vector3 origin;
  bool shaking;
  float shakeLeft;

  void Awake()
  {
    Instance = this;
  }

  public void ShakeCam()
  {
    // A hit during a shake only refills the time; the first saved origin is kept.
    shakeLeft = shakeTime;
    if( shaking )
      return;
    origin = transform.localPosition;
    shaking = true;
    StartCoroutine( Shake() );
  }

  IEnumerator Shake()
  {
    while( shakeLeft > 0 )
    {
      float t = shakeTime - shakeLeft;
      // Strength falls linearly: 0.2 at the start, 0.1 halfway through 0.3 s.
      float power = shakePower * shakeLeft / shakeTime;
      transform.localPosition = origin + new Vector3( Mathf.Sin( t * 90f ), Mathf.Sin( t * 70f + 1f ), 0 ) * power;
      yield return null;
      shakeLeft -= Time.deltaTime;
    }
    transform.localPosition = origin;
    shaking = false;
  }
}
