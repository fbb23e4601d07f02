using UnityEngine;

/// <summary>
/// 2D angles for sprites that face their local up (+y): setting the z rotation to the result
/// turns the object to face the point.
/// </summary>
public static class TransformExtension
{
  public static float AngleToPoint2D( this Transform tf, Vector3 point )
  {
    float dx = point.x - tf.position.x;
    float dy = point.y - tf.position.y;
    return Mathf.Atan2( dy, dx ) * Mathf.Rad2Deg - 90f;
  }

  public static float AngleToTarget2D( this Transform tf, Transform target )
  {
    return tf.AngleToPoint2D( target.position );
  }
}
