/// <summary>
/// The player's tilt direction, as TiltManager sets it and EndPoint reads it.
/// </summary>
public enum PlaneDir
{
  normal,
  left,
  right,
}
