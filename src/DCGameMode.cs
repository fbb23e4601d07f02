/// <summary>
/// The kind of run being played.
/// </summary>
public enum DCGameMode
{
  Normal,
  Tutorial,
}
