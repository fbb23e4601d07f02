/*
 * Manages the player's ship during play: it creates the ship, animates its entry, applies hits and
 * ends the run when HP runs out. InitPlanes creates the ship under anchor along with its shield,
 * damage value and dodge chance. StartAnim then moves the ship up into place, and Update sends
 * NEXT to the storyboard when it arrives. The 2D trigger callbacks sort contacts by tag and send
 * every hit through SetDamage. SetDamage checks, in order, tutorial immunity, the timed shield, a
 * dodge roll and stored shield charges before it lowers HP. HP changes are reported through
 * OnPlayerHPChange, and Destruction sends GAMEOVER.
 */
using UnityEngine;
using HutongGames.PlayMaker;

public class PlaneManager : MonoBehaviour
{
	public GameObject anchor;
	public GameObject mainPlanes;
	public GameObject shieldObj;
	private ShieldAnim shieldAnim;
	private float shieldOnTime;
	/// <summary>
	/// Seconds the shield stays up after InitPlanes or after a stored shield charge is spent.
	/// </summary>
	private float shieldMaxTime = 3.0f;
	/// <summary>
	/// Remaining entry-animation time; it is positive only between StartAnim and arrival.
	/// </summary>
	private float moveDelay;
	public float arrivedInterval;
	private int maxHP;
	public int hp;
	private int playerID = -1;
	public DCAction<int,int> OnPlayerHPChange;
	private int damage;
	public GameObject exp;
	private bool isWarning;
	/// <summary>
	/// laserDmg holds fractional laser damage not yet applied; accumulateTime is the time of the
	/// last laser contact.
	/// </summary>
	private float laserDmg;
	private float accumulateTime;
	private float bossHitTime;
	/// <summary>
	/// Dodge chance scaled to parts per thousand, for comparison with Random.Range(0, 1000).
	/// </summary>
	private float dodge;
	private GameObject destroyFxPrefab;
	
	private void Start()
	{
	}

	private void Update()
	{
		if ( moveDelay > 0 )
		{
			moveDelay -= Time.deltaTime;
			// lt rises from 0 toward 1 as moveDelay runs down. With arrivedInterval 1 and
			// moveDelay 0.75 the ship covers a quarter of its remaining distance this frame.
			// Lerping from the current position makes the approach ease out.
			float lt = 1.0f - moveDelay/arrivedInterval;
			// Within 0.1 of the anchor origin the ship snaps into place, the animation stops and
			// the storyboard advances.
			if( Vector3.Distance(mainPlanes.transform.localPosition,Vector3.zero) < 0.1f )
			{
				lt = 1.0f;
				moveDelay = 0;
				
				StoryboardManager.Instance.fsm.SendEvent("NEXT");
			}
			mainPlanes.transform.localPosition = Vector3.Lerp( mainPlanes.transform.localPosition, Vector3.zero, lt );
		}
		
		if ( shieldOnTime > 0 )
		{
			shieldOnTime -= Time.deltaTime;
			if ( shieldOnTime <= 0 )
			{
				shieldAnim.EndShield();
			}
		}
		
		// In tutorial play, passing world x of plus or minus 5 while the tutorial waits for a side
		// move reports which side the ship reached.
		if(DataClass.Instance.gameData.gameMode == DCGameMode.Tutorial || SettingData.Instance.tutorialStep == 0)
		{
			if(TutorialControl.Instance.fsm.ActiveStateName.Equals("wait-rightSide") ||
				TutorialControl.Instance.fsm.ActiveStateName.Equals("wait-leftSide"))
			{
				if(mainPlanes.transform.position.x > 5f)
				{
					TutorialControl.Instance.fsm.SendEvent("ENEMY-RIGHT");
				}
				else if(mainPlanes.transform.position.x < -5f)
				{
					TutorialControl.Instance.fsm.SendEvent("ENEMY-LEFT");
				}
			}
		}
	}

	private void OnTriggerEnter2D(Collider2D other)
	{
		// Destruction clears mainPlanes, so contacts after the ship is destroyed are ignored.
		if (mainPlanes == null) {
			return;
		}
		switch(other.tag){
		case "enemy":
			PoolManagerUtility.Spawn("fx",exp,other.gameObject.transform.position,Quaternion.identity,null);
			SetDamage(damage);
			break;
		case "boss":
			// The contact time is stamped so that OnTriggerStay2D repeats boss damage no more
			// often than every 0.5 s; laser contact keeps its own stamp.
			bossHitTime = Time.time;
			Debug.Log("boss start");
			SetDamage(damage);
			break;
		case "ebullet":
			EnemyBulletManager e = other.GetComponent<EnemyBulletManager>();
			// A bullet deals its own pow instead of the stage-based damage and is removed at the
			// ship's position.
			SetDamage(e.pow);
			e.Destruction(this.transform.position);
			break;
		case "eLaser":
			// Starts a new laser exposure: the stamp feeds the per-frame delta in OnTriggerStay2D,
			// and any leftover fractional damage is dropped.
			accumulateTime = Time.time;
			laserDmg = 0;
			Debug.Log("laser start");
			break;
		case "flower":
			DataClass.Instance.userData.Wing++;
			PoolManagerUtility.Despawn(string.Empty,other.transform,false);
			PoolManagerUtility.Spawn("fx",PrefabProvider.Instance.GetPrefabObject("ptc-itemGet"),other.transform.position,Quaternion.identity,null);
			DCUtility.soundPopAtOrigin("game_flower",false);
			break;
		}
	}

	private void OnTriggerExit2D(Collider2D other)
	{
		if (mainPlanes == null) {
			return;
		}
		switch(other.tag){
		case "eLaser":
			Debug.Log("laser end");
			break;
		case "boss":
			Debug.Log("boss end");
			break;
		}
	}
	
	private void OnTriggerStay2D(Collider2D other)
	{
		if (mainPlanes == null) {
			return;
		}
		switch(other.tag){
		case "eLaser":
			Debug.Log("laser stay:"+Time.time);
			// Laser damage builds at 50 per second, but only across contact gaps shorter than
			// 0.015 s; longer gaps add nothing but still reset the stamp. With 0.012 s between
			// calls each adds 0.6, so the ninth call reaches 5.4, deals 5 and keeps 0.4.
			float deltaTime = Time.time - accumulateTime;
			if (deltaTime < 0.015f) {
				laserDmg += 50.0f * deltaTime;
				if (laserDmg > 5) {
					SetDamage(5);
					laserDmg -= 5.0f;
				}
			}
			accumulateTime = Time.time;
			break;
		case "boss":
			float deltaTime2 = Time.time - bossHitTime;
			if (deltaTime2 > 0.5f) {
				SetDamage(damage);
				bossHitTime = Time.time;
				Debug.Log("boss hit!");
			}
			break;
		}
	}

	public void InitPlanes()
	{
		if (mainPlanes != null)
		{
			Destroy(mainPlanes);
		}
		// Lastship is stored 1-based; Lastship 3 gives playerID 2 and the prefab name "Player002".
		this.playerID = DataClass.Instance.userData.Lastship-1;
		string prefabName = string.Format("Player{0:000}",this.playerID);
		mainPlanes = PrefabProvider.Instance.InstancePrefab(prefabName, null, anchor);
		this.maxHP = PlaneData.list[this.playerID].hp;
		this.hp = this.maxHP;
		
		this.OnPlayerHPChange.doAction(this.maxHP, this.hp);
		// Integer division: a base damage of 95 gives 9 per hit.
		this.damage = DCUtility.GetBaseDamage(DataClass.Instance.gameData.GameStage) / 10;
		dodge = DataClass.Instance.GetDodgeProbablity(playerID) * 1000.0f;
		
		// The shield is created as a child of the ship and starts its timed run at once, giving
		// protection at spawn.
		GameObject go = PrefabProvider.Instance.InstancePrefab(shieldObj, null, mainPlanes);
		shieldAnim = go.GetComponent<ShieldAnim>();
		shieldOnTime = shieldMaxTime;
		
		// Null when the resource is missing; Destruction then skips the ship-specific effect.
		destroyFxPrefab = Resources.Load(PlaneData.list[playerID].destructionFxResources) as GameObject;
	}

	private void SetDamage(int dmg)
	{
		// The checks stop at the first that applies: no damage in tutorial or after stage clear,
		// then an active shield absorbs the hit, then a dodge roll, then a stored shield charge.
		// HP drops only when none of these applies.
		if(DataClass.Instance.gameData.gameMode ==DCGameMode.Tutorial || SettingData.Instance.tutorialStep == 0 || DataClass.Instance.gameData.StageClear > 0)
		{
			return;
		}
		if (this.shieldAnim.isActiveAndEnabled)
		{
			this.shieldAnim.Hit();
			DCUtility.soundPopAtOrigin("player_damageshield");
			return;
		}
		
		// A dodge probability of 0.05 gives dodge 50, so rolls 0 to 49 out of 0 to 999 avoid the
		// hit, a 5% chance.
		if (Random.Range(0, 1000) < dodge) {
			PoolManagerUtility.Spawn("fx",PrefabProvider.Instance.GetPrefabObject("fx-dodge"),transform.position,Quaternion.identity,null);
			DCUtility.soundPopAtOrigin("player_dodged");
			return;
		}
		
		
		// The hit overlay is shown before the stored-shield check, so it also appears when a
		// charge absorbs the hit.
		HitDamage hitDamage = GameObjectProvider.Instance.GetObject("hitDamage").GetComponent<HitDamage>();
		hitDamage.gameObject.SetActive(true);
		hitDamage.Init();
		if (DataClass.Instance.gameData.Shield > 0)
		{
			ShieldOn();
			DCUtility.soundPopAtOrigin("player_damageshield");
			return;
		}
		
		DCUtility.soundPopAtOrigin("player_damage");
		CameraControl.Instance.ShakeCam();
		this.hp -= dmg;
		if (this.hp < 0)
		{
			this.hp = 0;
		}
		this.OnPlayerHPChange.doAction(this.maxHP, this.hp);
		if (!this.isWarning)
		{
			// With maxHP 100 and hp 30 the ratio is 0.3, so the warning flag is set; this class
			// never clears it.
			if ((float)this.hp / this.maxHP <= 0.3)
			{
				this.isWarning = true;
			}
		}
		if (this.hp <= 0)
		{
			this.Destruction();
		}
	}

	private void ShieldOn()
	{
		// Spends one charge from both the saved user data and the current run's count, then saves
		// so the spend persists.
		DataClass.Instance.userData.Shield--;
		DataClass.Instance.gameData.Shield--;
		shieldOnTime = shieldMaxTime;
		this.shieldAnim.gameObject.SetActive(true);
		this.shieldAnim.StartShield();
		SaveDataManager.Instance.SaveUserData();
	}

	public void Destruction()
	{
		// Destroy takes effect at the end of the frame, so mainPlanes is cleared at once and this
		// check makes further calls return early, even in the same physics step.
		if (mainPlanes == null) {
			return;
		}
		// When a resurrection is available a generic effect plays; otherwise the ship's own effect
		// plays, if it loaded.
		if (DataClass.Instance.gameData.Resurrection > 0) {
			Transform tsf;
			tsf = PoolManagerUtility.Spawn("fx", PrefabProvider.Instance.GetPrefabObject("planeDestroy"));
			tsf.position = this.mainPlanes.transform.position;
		} else if (destroyFxPrefab != null) {
			Transform tsf;
			tsf = PoolManagerUtility.Spawn("fx", destroyFxPrefab);
			tsf.position = this.mainPlanes.transform.position;
		}
		
		DCUtility.soundPopAtOrigin("player_down");
		PlayerControl.Instance.IsControll = false;
		Destroy(this.mainPlanes);
		this.mainPlanes = null;
		StoryboardManager.Instance.fsm.SendEvent("GAMEOVER");
	}

	public void StartAnim()
	{
		// Starts the entry animation that Update drives: the manager sits at y -4 and the ship
		// starts 7 units below it in local space, then moves up to the local origin.
		this.moveDelay = this.arrivedInterval;
		float z = 1f;
		base.transform.position = new Vector3(0f, -4.0f, z);
		this.mainPlanes.transform.localPosition = new Vector3(0f, -7f, z);
		DCUtility.soundPopAtOrigin("player_appear");
	}
}
