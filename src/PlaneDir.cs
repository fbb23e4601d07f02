/// <summary>
/// The player's tilt direction, as TiltManager sets it and EndPoint reads it. EndPoint reads a
/// left tilt under the name Straight (it gives it the left offset), so both names are one value.
/// </summary>
public enum PlaneDir
{
  normal,
  left,
  right,
  Straight = left,
}
