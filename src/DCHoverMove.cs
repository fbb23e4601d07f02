/*
 * Does nothing until MoveAnim saves the start point; then each frame offsets it by sines of a
 * growing phase.
 */
using UnityEngine;

// Hovers an object around its start point on the chosen axes.
public class DCHoverMove : MonoBehaviour
{
  public float speed = 1f;
  public float range = 1f;
  public bool x;
  public bool y;

  Vector3 origin;
  float phase;
  bool moving;

  public void MoveAnim()
  {
    origin = transform.localPosition;
    phase = 0;
    moving = true;
  }

  void Update()
  {
    if( !moving )
      return;
    phase += speed * Time.deltaTime;
    Vector3 p = origin;
    if( x )
      p.x += Mathf.Sin( phase ) * range;
    if( y )
      p.y += Mathf.Sin( phase * 2f ) * range;
    transform.localPosition = p;
  }
}
