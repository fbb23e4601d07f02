using UnityEngine;

/// <summary>
/// An enemy's setup (EnemyManager.Init): hp, offset of its paths and the chain of path legs.
/// </summary>
public class PatternOption
{
  public int hp;
  public Vector3 enemyPosition;
  public PatternItem[] pattern;
}
