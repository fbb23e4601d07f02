using UnityEngine;

// The boss fight's timer, counting down.
public class BossHPGaugeUI : MonoBehaviour
{
  public float bossTime;

  void Update()
  {
    if( bossTime > 0 )
      bossTime = Mathf.Max( 0, bossTime - Time.deltaTime );
  }

  public void BossTimeZero()
  {
    bossTime = 0;
  }
}
