/// <summary>
/// The player's tilt direction (TiltManager) as EndPoint reads it.
/// </summary>
public enum PlaneDir
{
  normal,
  left,
  right,
  Straight,
}
