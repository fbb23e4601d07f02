// An enemy bullet: flies along its local up, which EnemyManager turns toward the player (AngleToTarget2D),
// hits the player, and goes back to the pool, as a player bullet does.
public class EnemyBulletManager : BulletManager
{
  public void Init( BossFire fire )
  {
    speed = fire.speed;
    pow = fire.pow;
    start = transform.position;
  }
}
