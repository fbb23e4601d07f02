using UnityEngine;

// The boss fight's gauge with its timer.
public class BossHPGaugeUI : MonoBehaviour
{
  public float bossTime;

  public void BossTimeZero()
  {
    bossTime = 0;
  }
}
