using UnityEngine;

// Pulses localScale around its start value while enabled; restarts on enable.
public class DCLocalScaleAnim : MonoBehaviour
{
  public float amount = 0.05f;
  public float speed = 4f;

  Vector3 baseScale;
  float phase;

  void Awake()
  {
    baseScale = transform.localScale;
  }

  void OnEnable()
  {
    phase = 0;
    transform.localScale = baseScale;
  }

  void OnDisable()
  {
    transform.localScale = baseScale;
  }

  void Update()
  {
    phase += speed * Time.deltaTime;
    transform.localScale = baseScale * ( 1f + Mathf.Sin( phase ) * amount );
  }
}
