/*
 * Fires the player ship's weapons each frame from tables looked up by ship type. These are a
 * primary pattern and an optional sub pattern, each with a normal and a power-mode table, plus a
 * missile table; ship type 5 uses a pooled laser instead of primary and sub bullets. Init reads
 * the current ship and weapon levels from user data; Start calls it unless shooting was already
 * set, and ManualInit sets shooting and calls it. OnEnable subscribes to upgrade, power-mode and
 * control changes, and OnDisable undoes this and returns the laser to the pool. Each weapon runs a
 * burst cycle in Update and spawns bullets through Fire, at once or after a delay.
 */
using UnityEngine;
using System.Collections;

public class FireManager : MonoBehaviour {
    public Transform[] respawn;
    UserData ud;
    BulletData bd;
    BulletData bpd;
    BulletData subbd;
    BulletData subbpd;
    MissileData md;
    public int planesType;
    public int bulletLevel;
    public int missileLevel;
    public bool shooting;
    int powerMode;
    /// <summary>
    /// Remaining time of the current primary burst; once negative, stopTime counts down the pause
    /// before the next burst.
    /// </summary>
    float fireTime;
    float stopTime;
    /// <summary>
    /// Time built up toward the next primary volley; the overshoot is kept when a volley fires.
    /// </summary>
    float interval;

    float subfireTime;
    float substopTime;
    float subinterval;

    /// <summary>
    /// Primary and sub volley intervals in use, swapped between the normal and power tables by
    /// OnPowerMode.
    /// </summary>
    float realInterval;
    float realSubInterval;

    float fireMissileTime;
    float stopMissileTime;
    float intervalMissile;
    
    bool isLaser;
    Curver laserManager;

    void Start () {
        // Objects set to shooting in advance skip Init here and rely on ManualInit.
        if( shooting ) {
            return;
        }
        Init();
	}

    public void ManualInit() {
        shooting = true;
        Init();
    }

    void Init() {
        ud = DataClass.Instance.userData;
        // Tables are keyed by planesType, one less than Lastship: Lastship 3 reads bd002, bpd002
        // and md002, while weapon levels are read at index Lastship.
        planesType = ud.Lastship - 1;
        bulletLevel = ud.buyPlaneData[ud.Lastship].Primaryweaponlv;
        missileLevel = ud.buyPlaneData[ud.Lastship].Secondlyweaponlv;
        bd = BulletData.dict[string.Format( "bd{0:000}", planesType )];
        bpd = BulletData.dict[string.Format( "bpd{0:000}", planesType )];
        string key = string.Format( "subbd{0:000}", planesType );
        // Sub tables are optional; an absent key leaves the table null and its interval 0.
        subbd = BulletData.dict.ContainsKey( key ) ? BulletData.dict[key] : null;
        key = string.Format( "subbpd{0:000}", planesType );
        subbpd = BulletData.dict.ContainsKey( key ) ? BulletData.dict[key] : null;
        md = MissileData.dict[string.Format( "md{0:000}", planesType )];
        realInterval = bd.interval;
        realSubInterval = subbd ? subbd.interval : 0;

        // Ship type 5 uses a laser, shown at bulletLevel when shooting is set and hidden otherwise
        // until control changes.
        if( planesType == 5 ) {
            laserManager = PoolManagerUtility.Spawn( "fx", PrefabProvider.Instance.GetPrefabObject( "Laser" ) ).GetComponent<Curver>();
            laserManager.Init( transform );
            isLaser = true;
            if( shooting ) {
                SetLaser( bulletLevel );
            }
            else {
                SetLaser( 0 );
            }
        }
    }

    void OnPowerMode( int mode ) {
        powerMode = mode;
        // Mode 1 switches to power-mode intervals or laser power, and any other mode switches back
        // to normal; burst timers and accumulators are left as they are.
        if( mode == 1 ) {
            if( isLaser ) {
                laserManager.SetPowerOn( true );
            }
            else {
                realInterval = bpd.interval;
                realSubInterval = subbpd ? subbpd.interval : 0;
            }
        }
        else {
            if( isLaser ) {
                laserManager.SetPowerOn( false );
            }
            else {
                realInterval = bd.interval;
                realSubInterval = subbd ? subbd.interval : 0;
            }
        }

    }

    void OnEnable() {
        DataClass.Instance.userData.OnBuyplaneChange.OnAction += BulletLevelChange;
        DataClass.Instance.gameData.OnPowerModeChange.OnAction += OnPowerMode;
        if( PlayerControl.Instance != null ) {
            PlayerControl.Instance.OnControllChange.OnAction += OnLaserChange;
        }
    }

    void OnDisable() {
        // DataClass may already be gone during teardown, so unsubscribing from it is guarded.
        if( DataClass.Instance != null ) {
            DataClass.Instance.userData.OnBuyplaneChange.OnAction -= BulletLevelChange;
            DataClass.Instance.gameData.OnPowerModeChange.OnAction -= OnPowerMode;
        }
        if( PlayerControl.Instance != null ) {
            PlayerControl.Instance.OnControllChange.OnAction -= OnLaserChange;
        }

        if( laserManager ) {
            PoolManagerUtility.Despawn( "fx", laserManager.transform );
        }
    }

	void Update () {
        // Without the shooting flag, the ship fires only while PlayerControl exists and reports
        // control.
        if( !shooting ) {
            if( PlayerControl.Instance == null || !PlayerControl.Instance.IsControll ) {
                return;
            }
        }
        if( !isLaser ) {
            if( bulletLevel > 0 ) {
                // Timers start at 0, so the first frame fires a one-frame burst and the next loads
                // fireInterval and stopInterval; after that the ship fires for fireInterval, then
                // pauses for stopInterval.
                if( fireTime >= 0.0f ) {
                    fireTime -= Time.deltaTime;
                    interval += Time.deltaTime;
                    // At most one volley per frame: with realInterval 0.1 and interval at 0.115,
                    // one volley fires and 0.015 carries over.
                    if( interval >= realInterval ) {
                        interval -= realInterval;
                        if( powerMode == 1 ) {
                            // Levels are 1-based: level 1 reads entry 0, and every option in that
                            // entry fires in the same volley.
                            for( int i = 0; i < bpd.bulletLevel[bulletLevel - 1].option.Length;i++ ) {
                                Fire( bpd.bulletLevel[bulletLevel - 1].option[i] );
                            }
                        }
                        else {
                            for( int i = 0; i < bd.bulletLevel[bulletLevel - 1].option.Length;i++ ) {
                                Fire( bd.bulletLevel[bulletLevel - 1].option[i] );
                            }
                        }
                        // Fire sounds play only outside the main state, chosen by ship type; types
                        // outside 0 to 4 stay silent.
                        if( !GameControl.Instance.fsm.ActiveStateName.Equals( "main" ) ) {
                            switch( planesType ) {
                            case 0:
                                DCUtility.soundPopAtOrigin( "player_weapon1" );
                                break;
                            case 1:
                                DCUtility.soundPopAtOrigin( "player_weapon2" );
                                break;
                            case 2:
                                DCUtility.soundPopAtOrigin( "player_weapon1" );
                                break;
                            case 3:
                                DCUtility.soundPopAtOrigin( "player_weapon1" );
                                break;
                            case 4:
                                DCUtility.soundPopAtOrigin( "player_weapon2" );
                                break;
                            }
                        }
                    }
                }
                else {
                    stopTime -= Time.deltaTime;
                    if( stopTime < 0.0f ) {
                        stopTime = bd.stopInterval;
                        fireTime = bd.fireInterval;
                    }
                }

                // The sub weapon uses its power table in power mode or when shooting is set,
                // otherwise its normal one, with its own burst timers but indexed by bulletLevel.
                if( powerMode == 1 || shooting ) {
                    if( subbpd ) {
                        if( subfireTime >= 0.0f ) {
                            subfireTime -= Time.deltaTime;
                            subinterval += Time.deltaTime;
                            if( subinterval >= realSubInterval ) {
                                subinterval -= realSubInterval;
                                for( int i = 0; i < subbpd.bulletLevel[bulletLevel - 1].option.Length;i++ ) {
                                    Fire( subbpd.bulletLevel[bulletLevel - 1].option[i] );
                                }
                            }
                        }
                        else {
                            substopTime -= Time.deltaTime;
                            if( substopTime < 0.0f ) {
                                substopTime = subbpd.stopInterval;
                                subfireTime = subbpd.fireInterval;
                            }
                        }
                    }
                }
                else {
                    if( subbd ) {
                        if( subfireTime >= 0.0f ) {
                            subfireTime -= Time.deltaTime;
                            subinterval += Time.deltaTime;
                            if( subinterval >= realSubInterval ) {
                                subinterval -= realSubInterval;
                                for( int i = 0; i < subbd.bulletLevel[bulletLevel - 1].option.Length;i++ ) {
                                    Fire( subbd.bulletLevel[bulletLevel - 1].option[i] );
                                }
                            }
                        }
                        else {
                            substopTime -= Time.deltaTime;
                            if( substopTime < 0.0f ) {
                                substopTime = subbd.stopInterval;
                                subfireTime = subbd.fireInterval;
                            }
                        }
                    }
                }
            }
        }
        
        // Missiles run the same burst cycle from md with missileLevel, for every ship type
        // including the laser one.
        if( missileLevel > 0 ) {
            if( fireMissileTime >= 0.0f ) {
                fireMissileTime -= Time.deltaTime;
                intervalMissile += Time.deltaTime;
                if( intervalMissile >= md.interval ) {
                    intervalMissile -= md.interval;
                    for( int i = 0; i < md.bulletLevel[missileLevel - 1].option.Length;i++ ) {
                        Fire( md.bulletLevel[missileLevel - 1].option[i] );
                    }
                    if( !GameControl.Instance.fsm.ActiveStateName.Equals( "main" ) ) {
                        DCUtility.soundPopAtOrigin( "player_missile" );
                    }
                }
                      
            }
            else {
                stopMissileTime -= Time.deltaTime;
                if( stopMissileTime < 0.0f ) {
                    stopMissileTime = md.stopInterval;
                    fireMissileTime = md.fireInterval;
                }
            }
        }
    }

    public void BulletLevelChange( int index, string id, int value ) {
        // Only changes for the current ship type count; a primary level change also resizes or
        // hides the laser.
        if( planesType != index ) {
            return;
        }
        if( id.Equals( "primaryweaponlv" ) ) {
            bulletLevel = value;
            if( isLaser ) {
                SetLaser( bulletLevel );
            }
        }
        else if( id.Equals( "secondlyweaponlv" ) ) {
            missileLevel = value;
        }
    }

    void OnLaserChange( bool on ) {
        // Losing control hides the laser, and regaining it restores the current level.
        SetLaser( on ? bulletLevel : 0 );
    }

    void SetLaser( int lv ) {
        if( !isLaser ) {
            return;
        }
        // Level 0 hides the laser; otherwise the width is the first option's fireDelay for that
        // level in the normal primary table.
        if( lv == 0 ) {
            laserManager.gameObject.SetActive( false );
        }
        else {
            laserManager.gameObject.SetActive( true );
            laserManager.SetLaserWidth( bd.bulletLevel[lv - 1].option[0].fireDelay );
        }
    }

    void Fire( BulletOption bop ) {

        // Options with a positive fireDelay spawn after that delay in a coroutine, which Unity
        // stops if this object is deactivated first.
        if( bop.fireDelay > 0.0f ) {
            StartCoroutine( FireDelay( bop.fireDelay, bop.bulletName, bop.bulletFireFxName, bop ) );
        }
        else {
            FireImmediately( bop.bulletName, bop.bulletFireFxName, bop );
        }
    }

    void FireImmediately( string name, string fireFxName, BulletOption op ) {
        GameObject prefebObj = PrefabProvider.Instance.GetPrefabObject( name );
        BulletManager bm = PoolManagerUtility.Spawn( string.Empty, prefebObj ).GetComponent<BulletManager>();
        // The bullet takes the pose of the spawn point chosen by respawnID, with its local Y
        // rotation cleared.
        bm.transform.position = respawn[op.respawnID].position;
        bm.transform.rotation = respawn[op.respawnID].rotation;
        bm.transform.localEulerAngles = new Vector3( bm.transform.localEulerAngles.x, 0, bm.transform.localEulerAngles.z );

        if( !string.IsNullOrEmpty( fireFxName ) ) {
            // The muzzle effect starts at the bullet's pose, then moves by op.pos along its own
            // axes and turns by op.angle about Z.
            Transform bFx = PoolManagerUtility.Spawn( "fx", PrefabProvider.Instance.GetPrefabObject( fireFxName ), bm.transform.position, bm.transform.rotation );
            bFx.Translate( op.pos.x, op.pos.y, 0.0f );
            bFx.Rotate( Vector3.forward, op.angle );
        }
        bm.Init( op );
    }

    IEnumerator FireDelay( float time, string name, string fireFxName, BulletOption op ) {

        yield return new WaitForSeconds( time );
        // The spawn point is read after the wait, so a delayed bullet leaves from where the ship
        // is at that time.
        GameObject bullet = PrefabProvider.Instance.GetPrefabObject( name );
        BulletManager bm = PoolManagerUtility.Spawn( string.Empty, bullet ).GetComponent<BulletManager>();
        bm.transform.position = respawn[op.respawnID].position;
        bm.transform.rotation = respawn[op.respawnID].rotation;
        bm.transform.localEulerAngles = new Vector3( bm.transform.localEulerAngles.x, 0, bm.transform.localEulerAngles.z );

        if( !string.IsNullOrEmpty( fireFxName ) ) {
            Transform bFx = PoolManagerUtility.Spawn( "fx", PrefabProvider.Instance.GetPrefabObject( fireFxName ), bm.transform.position, bm.transform.rotation );
            bFx.Translate( op.pos.x, op.pos.y, 0.0f );
            bFx.Rotate( Vector3.forward, op.angle );
        }
        bm.Init( op );
    }
}
