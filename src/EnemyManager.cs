/*
 * Moves a pooled enemy along a sequence of iTween paths, turns and tilts it to match its heading,
 * fires aimed shots at the player and takes damage from bullets and lasers. Init must run first:
 * it stores the pattern option, finds the player and the child named anchor, and loads the first
 * path through ChangePattern. Each Update advances percentage with CalcPrepoint or CalcSufpoint,
 * which keep world speed roughly constant by sampling path chords with CalcOverValue and
 * CalcDownValue. It then places the object with PutOnPath plus calibrationPos. Damage from either
 * trigger handler or timed laser ticks ends in Destruction.
 */
using UnityEngine;
using System.Collections.Generic;

public class EnemyManager : MonoBehaviour {

    public Transform respawn;
    public int fireLevel;
    /// <summary>
    /// Seconds between shots at fireLevel 1; the gap is coolTime / fireLevel, so fireLevel 2 gives
    /// 3.5 s.
    /// </summary>
    float coolTime = 7.0f;

    float fireTime;
    /// <summary>
    /// Path-parameter step used to sample a chord near the current point; 0.01 is one percent of
    /// the path.
    /// </summary>
    float deltaValue = 0.01f;
    int pow;
    float pathLength = 1;
    Vector3[] pathArray;
    GameObject pathObj;
    Transform myTf;
    Transform target;
    Transform anchor;
    /// <summary>
    /// Position along the current path as a 0..1 iTween parameter; it is not linear in distance,
    /// which is why the step methods rescale it.
    /// </summary>
    float percentage;
    /// <summary>
    /// Length one percent of the path would have if distance were spread evenly; set in
    /// ChangePattern as pathLength * deltaValue.
    /// </summary>
    float realOnePercent;
    int patternOrder;
    public float speed;
    float patternSpeed;
    public int hp;
    public GameObject exp;
    Vector3 backupPos;
    /// <summary>
    /// Offset added to every path point, so paths are laid out relative to the position given by
    /// the option.
    /// </summary>
    Vector3 calibrationPos;
    float backupAngle;
    public PlaneDir currentDir;
    float time;
    public float tilt;
    public float tiltSensensitive;
    Quaternion rotation = Quaternion.identity;
    /// <summary>
    /// Names of laser colliders currently overlapping; laser damage ticks only while this is
    /// non-empty.
    /// </summary>
    List<string> laserIDList;
    Curver cv;
    float accumulateTime;
    float laserPow;
    PatternOption option;
    bool isReverse;

    public void Init( PatternOption op, float xx = 0, float yy = 0 )
    {
        // Schedules the first shot one full cooldown ahead, so the enemy does not fire the moment
        // it spawns.
        if( fireLevel > 0 ) {
            fireTime = Time.time + coolTime / fireLevel;
        }
        option = op;
        hp = op.hp;
        patternOrder = 0;
        pathObj = gameObject;
        myTf = transform;
        target = GameObject.FindWithTag("Player").transform;
        anchor = pathObj.transform.Find("anchor");


        // The list survives pool reuse, so it is cleared rather than reallocated.
        if( laserIDList == null ) {
            laserIDList = new List<string>();
        }
        else {
            laserIDList.Clear();
        }

        percentage = 0;
        // Seeds the heading calculation so the first Update measures from the spawn position.
        backupPos = myTf.position;
        calibrationPos = option.enemyPosition + new Vector3( xx, yy, 0 );

        if( fireLevel > 0 ) {
            pow = DCUtility.GetBaseDamage( DataClass.Instance.gameData.GameStage );
        }
        else {
            pow = 1;
        }
        ChangePattern( patternOrder );
    }

	void Start ()
    {
	
	}

    void Update ()
    {
        float angle = 0;
        if( isReverse ) {
            CalcSufpoint();
        }
        else {
            CalcPrepoint();
        }
        // PutOnPath sets the absolute path point; the calibration offset is added after it each
        // frame.
        iTween.PutOnPath( pathObj, pathArray, percentage );
        myTf.position += calibrationPos;
        // Heading is the angle toward last frame's position turned by 180 degrees, so it depends
        // on the object having moved; backupPos is then overwritten for the next frame.
        angle = myTf.AngleToPoint2D( backupPos ) + 180;
        backupPos = myTf.position;
        myTf.eulerAngles = new Vector3( 0, 0, angle );
        // Turn in degrees since last frame; the wrap below keeps a 359 to 1 degree crossing from
        // reading as a full turn, and the turn is scaled by frame time after it.
        float tiltValue = (angle - backupAngle);
        backupAngle = angle;
        if( tiltValue > 180 ) {
            tiltValue = tiltValue - 360;
        }
        else if( tiltValue < -180 ) {
            tiltValue = 360 + tiltValue;
        }
        
        // Example: a 0.2 degree turn in a 0.016 s frame gives 0.2 * 0.016 * 5000 = 16 degrees of
        // roll about Y, capped at 50 either way; the anchor then eases toward it at Time.deltaTime
        // * 3 rather than snapping.
        rotation.eulerAngles = new Vector3( 0, Mathf.Clamp( tiltValue * Time.deltaTime * 5000, -50f, 50f ), 0 );
        anchor.localRotation = Quaternion.Slerp( anchor.localRotation, rotation, Time.deltaTime * 3f );

        // Shots are taken only while percentage lies strictly between 0.1 and 0.9, so none come
        // near either end of a path.
        if( fireLevel > 0 && percentage > 0.1f && percentage < 0.9f ) {
            if( Time.time > fireTime ) {
                fireTime = Time.time + coolTime / fireLevel;
                Fire();
            }
        }
        if( laserIDList.Count > 0 ) {
            // Laser damage is applied in chunks once more than 0.1 s has built up: with laserPow
            // 20 and PowerMode 1 the rate is 120 per second, and a 0.11 s chunk takes (int)13.2 =
            // 13 hp.
            accumulateTime += Time.deltaTime;
            if( accumulateTime > 0.1f ) {
                int pmLaser = DataClass.Instance.gameData.PowerMode * 100;
                hp -= (int)( (laserPow + pmLaser) * accumulateTime );
                accumulateTime = 0;
                if( hp <= 0 ) {
                    Destruction();
                }
            }
        }
    }

    void OnTriggerEnter2D( Collider2D other ) {
        switch( other.tag ) {
        case "bullet":
            BulletManager bm = other.GetComponent<BulletManager>();
            // Bullet damage is taken in full, and the bullet is removed at the enemy's position
            // before the death check.
            hp -= bm.pow;
            bm.Destruction( transform.position );
            if( hp <= 0 ) {
                Destruction();
            }
            break;
        case "laser":
            // When a laser is already attached, every further laser contact reports a hit at this
            // enemy's position.
            if( cv != null ) {
                cv.LaserHit( myTf.position, false );
            }
            // Count is checked before this laser's name is added, so this runs on the first
            // laser contact; cv holds the Curver that LaserHit is called on.
            if( laserIDList.Count == 0 ) {
                BoxCollider2D bc = other as BoxCollider2D;
                // Laser power comes from the collider's height: a size.y of 0.03 gives about 20
                // per second.
                laserPow = bc.size.y * 667.0f;
                int pmLaser = DataClass.Instance.gameData.PowerMode * 100;

                // If one second of laser damage would exceed the remaining hp, the enemy dies at
                // once and no tracking starts.
                if( laserPow + pmLaser > hp ) {
                    Destruction();
                    break;
                }
                accumulateTime = 0;
                cv = other.GetComponentInParent<Curver>();
                cv.LaserHit( myTf.position, false );
            }
            // Every contact adds its name, so two colliders sharing a name need two exits to
            // clear.
            laserIDList.Add( other.name );
            break;
        }
    }

    void OnTriggerExit2D( Collider2D other ) {
        switch( other.tag ) {
        case "laser":
            // Remove drops one matching name; when none remain, the laser is told about its own
            // position and released.
            laserIDList.Remove( other.name );
            if( laserIDList.Count == 0 ) {
                if( cv ) {
                    Debug.Log( "accumulateTime:" + (Time.time - accumulateTime) );
                    cv.LaserHit( cv.transform.position, false );
                    cv = null;
                }
            }
            break;
        }
    }
    /// <summary>
    /// Destruction
    /// </summary>
    void Destruction() {
        // Reports the explosion, spawns the effect at the enemy and leaves removal to
        // EnemyControl.
        DataClass.Instance.gameData.EnemyExplode( "ENEMY", myTf.position );
        Transform explode = PoolManagerUtility.Spawn( "fx", exp ); // 爆炸
        explode.position = pathObj.transform.position;
        EnemyControl.Instance.RemoveEnemy( transform );
        
    }

    public void DestructionNoList() {
        // Same effect as Destruction, but it skips the explosion report and EnemyControl and
        // despawns the object straight back to the pool.
        Transform explode = PoolManagerUtility.Spawn( "fx", exp ); // 爆炸
        explode.position = pathObj.transform.position;
        PoolManagerUtility.Despawn( string.Empty, transform );
    }

    /// <summary>
    /// 攻撃
    /// </summary>
    void Fire() {
        // Spawns one pooled bullet at the enemy, turned toward the player, with speed 8 and the
        // pow set in Init.
        GameObject prefebObj = PrefabProvider.Instance.GetPrefabObject( "eBullet_1" );
        EnemyBulletManager bm = PoolManagerUtility.Spawn( string.Empty, prefebObj ).GetComponent<EnemyBulletManager>();
        bm.transform.position = transform.position;
        float angle = bm.transform.AngleToTarget2D( target );
        bm.transform.rotation = Quaternion.Euler( 0, 0, angle );
        BossFire bossfire = new BossFire();
        bossfire.speed = 8;
        bossfire.pow = pow;
        bm.Init( bossfire );
    }

    void CalcPrepoint() {
        // Moves forward by patternSpeed world units per second: pathPercent is that distance as a
        // fraction of the path, and normalValue rescales it by the real length of the next
        // one-percent chord. Example: pathLength 10, speed 2, frame 0.02 s gives 0.004; a chord of
        // 0.05 against realOnePercent 0.1 doubles it to 0.008.
        float startDist = Vector3.Distance( iTween.PointOnPath( pathArray, percentage ), iTween.PointOnPath( pathArray, CalcOverValue(percentage) ) );
        float normalValue = realOnePercent / startDist;
        float pathPercent = patternSpeed * Time.deltaTime / pathLength;
        percentage += pathPercent * normalValue;
        // At the end, autoReverse reflects the overshoot (1.03 becomes 0.97) and turns back, and
        // isRepeat wraps it (1.03 becomes 0.03). Otherwise the next pattern starts, or pattern 0
        // after the last.
        if( percentage >= 1 ) {
            if( option.pattern[patternOrder].autoReverse ) {
                isReverse = true;
                percentage = 2 - percentage;
            }
            else if( option.pattern[patternOrder].isRepeat ) {
                percentage -= 1;
            }
            else if( patternOrder < option.pattern.Length - 1 ) {
                patternOrder++;
                // pathLength is saved before ChangePattern replaces it, so the overshoot becomes
                // distance on the old path and then a parameter on the new one.
                float bLen = pathLength;
                ChangePattern( patternOrder );
                percentage = CalcPrePathPercent( ( percentage - 1 ) * bLen / normalValue );
            }
            else {
                patternOrder = 0;
                ChangePattern( patternOrder );
                percentage -= 1;
            }
        }
    }

    void CalcSufpoint() {
        float sufDist = Vector3.Distance( iTween.PointOnPath( pathArray, percentage ), iTween.PointOnPath( pathArray, CalcDownValue( percentage ) ) );
        float normalValue = realOnePercent / sufDist;
        float pathPercent = patternSpeed * Time.deltaTime / pathLength;
        percentage -= pathPercent * normalValue;
        // At the start, a pattern with both isRepeat and autoReverse turns forward again with the
        // overshoot mirrored. Otherwise the previous pattern is entered from its end while still
        // reversing, or at pattern 0 the enemy turns forward.
        if( percentage <= 0 ) {
            if( option.pattern[patternOrder].isRepeat && option.pattern[patternOrder].autoReverse ) {
                isReverse = false;
                percentage = Mathf.Abs( percentage );
            }
            else if( patternOrder > 0 ) {
                patternOrder--;
                float bLen = pathLength;
                ChangePattern( patternOrder );
                // Leftover distance is measured back from the end of the previous path, hence 1
                // minus its converted percentage.
                percentage = 1 - CalcSufPathPercent( Mathf.Abs( percentage ) * bLen / normalValue );
            }
            else {
                isReverse = false;
                percentage = Mathf.Abs( percentage );
            }
        }
    }

    void ChangePattern( int id ) {
        // Loads the path named by the pattern and derives its length and one-percent chord; a
        // patternSpeed of 0 or less falls back to the public speed.
        pathArray = iTweenPath.GetPath( option.pattern[id].patternName );
        pathLength = iTween.PathLength( pathArray );
        realOnePercent = pathLength * deltaValue;
        patternSpeed = option.pattern[id].patternSpeed > 0.0f ? option.pattern[id].patternSpeed : speed;

    }

    float CalcPrePathPercent( float dist ) {
        // Converts a world distance into a path parameter using the chord density at the start of
        // the current path.
        float startDist = Vector3.Distance( iTween.PointOnPath( pathArray, 0 ), iTween.PointOnPath( pathArray, CalcOverValue( 0 ) ) );
        float normalValue = realOnePercent / startDist;
        return dist * normalValue / pathLength;
    }

    float CalcSufPathPercent( float dist ) {
        // Same conversion as CalcPrePathPercent, but using the density at the path's end.
        float sufDist = Vector3.Distance( iTween.PointOnPath( pathArray, 1 ), iTween.PointOnPath( pathArray, CalcDownValue( 1 ) ) );
        float normalValue = realOnePercent / sufDist;
        return dist * normalValue / pathLength;
    }

    float CalcOverValue( float val ) {
        // Past 1, a closed path wraps (0.995 gives 0.005) while an open path steps back instead
        // (0.995 gives 0.985), so the sampled chord stays about one step long.
        val += deltaValue;
        if( val > 1 ) {
            if( iTweenPath.GetClosedPath( option.pattern[patternOrder].patternName ) ) {
                val--;
            }
            else {
                val -= deltaValue * 2.0f;
            }
        }
        return val;
    }

    float CalcDownValue( float val ) {
        // Below 0, a closed path wraps to near 1 and an open path samples the step ahead instead.
        val -= deltaValue;
        if( val < 0 ) {
            if( iTweenPath.GetClosedPath( option.pattern[patternOrder].patternName ) ) {
                val++;
            }
            else {
                val += deltaValue * 2.0f;
            }
        }
        return val;
    }
}
