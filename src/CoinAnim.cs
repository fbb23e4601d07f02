/*
 * Animates a pooled coin pickup as a state machine that AddCoin starts and Update advances. State
 * 1 grows the coin while it drifts, and state 2 pulls it toward the player. State 3 pins it there
 * and shrinks it, then credits amount to the game data, despawns it, and spawns a pickup particle
 * with a sound.
 */
using UnityEngine;

/// <summary>
/// 코인 획득 등의 이펙트
/// </summary>
public class CoinAnim : MonoBehaviour
{
  public int amount = 0;
  public Transform target;

  private Transform _myTF;

  public float speed;

  private float _time = 0;
  private Vector3 back;
  private int _state = 0;

  public void AddCoin( int coin, Vector3 postion )
  {
    target = GameObject.FindWithTag( "Player" ).transform;
    _myTF = GetComponent<Transform>();

    _time = 0;
    amount = coin;
    _myTF.position = postion;
    // Integer Random.Range excludes its upper bound, so each drift component is a whole number
    // from -3 to 3.
    back = new Vector3( Random.Range( -3, 4 ), Random.Range( -3, 4 ), 0 );
    _myTF.localScale = Vector3.zero;

    _state = 1;
  }

  void Update()
  {
    switch ( _state )
    {
      case 1:
        _time += Time.deltaTime;
        _myTF.localScale = Vector3.Lerp( Vector3.zero, Vector3.one, _time );
        _myTF.Translate( back * Time.deltaTime );
        if ( _time >= 1 ) 
        {
          _state = 2;
          _time = 0;
          _myTF.localScale = Vector3.one;
        }
        break;

      case 2:
        // Each frame moves the coin by the fraction _time of the remaining distance; since _time
        // grows by half of deltaTime per frame, this phase lasts 0.4 s.
        _time += Time.deltaTime / 2f;
        _myTF.position = Vector3.Lerp( _myTF.position, target.position, _time );
        if ( _time >= 0.2f ) 
        {
          _state = 3;
          _time = 0;
        }
        break;

      case 3:
        _time += Time.deltaTime * 5;
        _myTF.position = target.position;
        _myTF.localScale = Vector3.Lerp( Vector3.one, Vector3.zero, _time );
        if ( _time >= 1 )
        {
          DataClass.Instance.gameData.GetCoin += amount;
          _state = 0;
          _time = 0;
          PoolManagerUtility.Despawn( "fx", _myTF );
          PoolManagerUtility.Spawn( "fx", PrefabProvider.Instance.GetPrefabObject( "ptc-itemGet" ), this.transform.position, Quaternion.identity, null );

          DCUtility.soundPopAtOrigin( "game_coin" );
        }
        break;

      case 4:
        _time += Time.deltaTime * 2;
        _myTF.localScale = Vector3.Lerp( Vector3.zero, Vector3.one, _time );
        if ( _time >= 0.5f )
        {
          _state = 2;
          _time = 0;
          _myTF.localScale = Vector3.one;
        }
        break;
    }
  }
}
