// One enemy shot's settings, handed to EnemyBulletManager.Init.
public class BossFire
{
  public float speed;
  public int pow;
}
