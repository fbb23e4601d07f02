/// <summary>
/// One leg of an enemy's flight: the iTween path's name, its speed (0 or less: the enemy's own),
/// and whether it plays back and forth or repeats.
/// </summary>
public class PatternItem
{
  public string patternName;
  public float patternSpeed;
  public bool autoReverse;
  public bool isRepeat;
}
