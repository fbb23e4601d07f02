/*
 * Plays the game's stage scene headlessly and checks weapons, enemies, the player plane, pickups,
 * previews, effects and debug buttons through what they leave behind. Each test first calls World
 * to build the singletons, FSMs, providers and prefabs, and most then call Player to add the
 * plane. After that a test moves time forward with Run or Host.RunFrame and inspects spawned
 * objects, one-shot sounds, FSM states and save data. Spawned.all is static and shared by every
 * test, so World clears it before anything is spawned.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class GameplayTests : SceneTest
{
    /// <summary>
    /// Marker added to every test prefab: each enable, including a pooled instance coming back,
    /// appends its transform, so the list counts spawns over the whole test rather than objects
    /// alive now.
    /// </summary>
    class Spawned : MonoBehaviour { public static readonly List<Transform> all = new(); void OnEnable() { all.Add(transform); } }

    /// <summary>
    /// Clip names handed to AudioProvider; Played can only find a sound whose name is in this list.
    /// </summary>
    const string Sounds = "player_weapon1 player_missile player_laser player_plasma game_coin game_flower player_dodged player_damage pop end";
    PlayMakerFSM game, story, tut;
    /// <summary>
    /// Every HP value PlaneManager reports, in order, starting with the value set when the planes
    /// are first built.
    /// </summary>
    readonly List<int> hpLog = new();
    static UserData ud => DataClass.Instance.userData;
    static GameData gd => DataClass.Instance.gameData;

    /// <summary>
    /// Each test runs on a fixed 1/64 s step, so a span like 162 / 64f is exactly 162 frames.
    /// </summary>
    static void Run(float s) => Host.RunSeconds(s, 1f / 64);
    /// <summary>
    /// Cumulative spawn count from Spawned.all, unlike Live, which sees only active objects.
    /// </summary>
    static int Count(string n) => Spawned.all.Count(t => t.name == n);
    static T[] Live<T>(string n) where T : Component => Object.FindObjectsOfType<T>().Where(c => c.name == n && c.gameObject.activeInHierarchy).ToArray();
    /// <summary>
    /// AudioSource.PlayClipAtPoint makes a temporary object named "One shot audio", so this counts
    /// sounds played that way and still present.
    /// </summary>
    static int Played(string n) => Object.FindObjectsOfType<AudioSource>().Count(s => s.name == "One shot audio" && s.clip.name == n);
    static void Near(Vector3 want, Vector3 got, float eps = 1e-3f) => Assert.True((want - got).magnitude < eps, $"{want} {got}");
    static T Spawn<T>(string n) where T : Component => PoolManagerUtility.Spawn("", PrefabProvider.Instance.GetPrefabObject(n)).GetComponent<T>();
    /// <summary>
    /// Sends a physics message by name with the collider of by. If by has no Collider2D, the
    /// message carries null, which is why Prefab gives tagged prefabs a BoxCollider2D.
    /// </summary>
    static void Hit(Component c, Component by, string msg = "OnTriggerEnter2D") => c.SendMessage(msg, by.GetComponent<Collider2D>());
    /// <summary>
    /// Writes a private instance field by reflection. A misspelled field makes GetField return
    /// null, and SetValue then throws.
    /// </summary>
    static void Set(object o, string field, object v) => o.GetType().GetField(field, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(o, v);

    static GameObject Child(GameObject p, string name, float x = 0, float y = 0)
    {
        var g = new GameObject(name);
        g.transform.SetParent(p.transform);
        g.transform.localPosition = new Vector3(x, y, 0);
        return g;
    }

    /// <summary>
    /// Builds a test prefab that Spawned tracks. Only tagged prefabs get a collider, because only
    /// they are used as the other party in Hit.
    /// </summary>
    static GameObject Prefab(string name, string tag = "Untagged")
    {
        var p = Host.NewPrefab(name);
        p.tag = tag;
        p.AddComponent<Spawned>();
        if (tag != "Untagged") p.AddComponent<BoxCollider2D>();
        return p;
    }

    /// <summary>
    /// A bare tagged collider used as the hitting object in trigger messages, for cases where no
    /// real bullet or enemy is needed.
    /// </summary>
    static Collider2D Contact(string tag) => new GameObject(tag) { tag = tag }.AddComponent<BoxCollider2D>();

    // moves: "from EVENT to"; the first move's state starts
    static PlayMakerFSM Fsm<T>(params string[] moves) where T : Component
    {
        // Each move adds its missing states and one transition; for example "play GAMEOVER main"
        // creates play and main and links them on GAMEOVER.
        var f = new GameObject(typeof(T).Name).AddComponent<PlayMakerFSM>();
        foreach (var m in moves.Select(m => m.Split(' ')))
        {
            foreach (var s in new[] { m[0], m[2] }) if (f.Fsm.GetState(s) == null) f.Fsm.AddState(s);
            f.Fsm.GetState(m[0]).AddTransition(m[1], m[2]);
        }
        // The FSM starts before T is added, so T's own startup already finds every state and
        // transition in place.
        f.Fsm.Start(moves[0].Split(' ')[0]);
        f.gameObject.AddComponent<T>();
        return f;
    }

    static GameObject Plane(int id)
    {
        // The :000 format pads the id, so ids 0 to 5 give Player000 to Player005; World builds all
        // six.
        var p = Prefab($"Player{id:000}");
        // The gun child at (0, 1) is the only respawn point, which is where the bullet and
        // missile-fx positions in the FireManager test come from.
        p.AddComponent<FireManager>().respawn = new[] { Child(p, "gun", 0, 1).transform };
        var tm = p.AddComponent<TiltManager>();
        (tm.anchor, tm.tilt) = (Child(p, "body").transform, 2);
        return p;
    }

    static LaserPointer Pointer(GameObject l)
    {
        var g = Child(l, "pointer");
        var lp = g.AddComponent<LaserPointer>();
        lp.ps = new[] { Child(g, "a").AddComponent<ParticleSystem>(), Child(g, "b").AddComponent<ParticleSystem>() };
        return lp;
    }

    static GameObject Laser()
    {
        var l = Prefab("Laser");
        l.AddComponent<LineRenderer>();
        l.AddComponent<AudioSource>();
        var c = l.AddComponent<Curver>();
        // Six curve points, p0 to p5, rise 2 units apart; p2 is pushed to x = 1, which bends the
        // drawn line, and p5 carries the EndPoint that sets the beam's reach.
        c.obj = Enumerable.Range(0, 6).Select(i => Child(l, "p" + i, i == 2 ? 1 : 0, i * 2).transform).ToArray();
        var ep = c.obj[5].gameObject.AddComponent<EndPoint>();
        (ep.maxY, ep.angle) = (10, 30);
        // Two pointers, each with two particle systems.
        c.laserPointer = new[] { Pointer(l), Pointer(l) };
        c.smoothLine = 4;
        // Index 0 is the normal beam and index 1 the power-mode beam; the laser test checks that
        // the line swaps between them.
        c.materials = new[] { new Material(), new Material() };
        return l;
    }

    static GameObject Shield()
    {
        var s = Prefab("shield");
        s.AddComponent<Animator>();
        var sa = s.AddComponent<ShieldAnim>();
        sa.targetRenderer = s.AddComponent<MeshRenderer>();
        // The pop and out effects share one prefab.
        sa.popFxPrefab = sa.outFxPrefab = Prefab("shieldFx");
        return s;
    }

    // The stage scene: data with a loaded save, settings, FSMs, controls, providers, prefabs.
    void World(int ship)
    {
        // Clears marks left by the previous test so that Count starts at zero.
        Spawned.all.Clear();
        foreach (var t in new[] { typeof(DataClass), typeof(SaveDataManager), typeof(SettingData), typeof(AppData), typeof(PlayerControl), typeof(EnemyControl), typeof(CameraControl) })
            new GameObject(t.Name).AddComponent(t);
        // The game FSM toggles between play and pattern on PATTERNCHANGE and drops to main on
        // GAMEOVER, which the debug and fire tests read back.
        game = Fsm<GameControl>("play GAMEOVER main", "play PATTERNCHANGE pattern", "pattern PATTERNCHANGE play", "pattern GAMEOVER main");
        // The storyboard moves intro, stage, again on NEXT; GAMEOVER from intro or stage leads to
        // over, the state the player-death tests wait for.
        story = Fsm<StoryboardManager>("intro NEXT stage", "stage NEXT again", "stage GAMEOVER over", "intro GAMEOVER over");
        // Tutorial FSM whose only exits depend on which side the player is on; the tutorial test
        // restarts it to check both.
        tut = Fsm<TutorialControl>("wait-rightSide ENEMY-RIGHT right", "wait-rightSide ENEMY-LEFT left");
        var hit = new GameObject("hitDamage").AddComponent<HitDamage>().gameObject;
        // hitDamage stays inactive until PlaneManager shows it on a blocked or damaging hit.
        hit.SetActive(false);
        Make<GameObjectProvider>(new GameObject("GameObjectProvider"), g => g.objects = new[] { hit });
        // Every clip gets a length of 99, so no one-shot object expires inside any test's time
        // span.
        Make<AudioProvider>(new GameObject("AudioProvider"), a => a.clips = Sounds.Split(' ').Select(n => new AudioClip { name = n, length = 99 }).ToArray());

        var prefabs = Enumerable.Range(0, 6).Select(Plane).ToList();
        var pHit = Prefab("pHit");
        // Each player bullet shares the pHit effect, which EnemyManager tests expect to appear
        // once per bullet hit.
        foreach (var n in "pBullet1 pBullet2 pBullet3 pBullet4 pBullet5 pSubBullet pMissile".Split(' ')) prefabs.Add(Make<BulletManager>(Prefab(n, "bullet"), b => b.hitFxPrefab = pHit).gameObject);
        foreach (var n in "fx-missileFire ptc-itemGet fx-dodge planeDestroy".Split(' ')) prefabs.Add(Prefab(n));
        var fa = Prefab("flower", "flower").AddComponent<FlowerAnim>();
        (fa.bound, fa.speed) = (new FlowerAnim.BoundXY { minX = -3, maxX = 3, minY = -4, maxY = 4 }, 2);
        prefabs.AddRange(new[] { Prefab("eBullet_1", "ebullet").AddComponent<EnemyBulletManager>().gameObject, Prefab("coin").AddComponent<CoinAnim>().gameObject, fa.gameObject, Laser() });
        Make<PrefabProvider>(new GameObject("PrefabProvider"), p => p.prefabs = prefabs.ToArray());
        // One frame lets the singletons start. The tutorial step and chosen ship are written only
        // after that, on the already running data.
        Host.RunFrame();
        SettingData.Instance.tutorialStep = 1;
        ud.Lastship = ship;
    }

    PlaneManager Player()
    {
        var go = new GameObject("Player") { tag = "Player" };
        var anchor = Child(go, "anchor");
        // Shield and explosion prefabs are made per player. arrivedInterval = 1 fits the fly-in
        // test, where the plane reaches its place within 1.5 s.
        var pm = Make<PlaneManager>(go, p => { p.anchor = anchor; p.shieldObj = Shield(); p.exp = Prefab("exp"); p.arrivedInterval = 1; });
        pm.OnPlayerHPChange.OnAction += (max, hp) => hpLog.Add(hp);
        // Makes the Resources path return the bigBoom prefab, so a lost life can be found as a
        // live "bigBoom".
        Resources.Register("Effect/planeDestroy", Prefab("bigBoom"));
        pm.InitPlanes();
        // With dodge at zero every hit lands; the tutorial test sets it to 1000 to force a dodge.
        Set(pm, "dodge", 0f);
        return pm;
    }

    [Fact]
    public void FireManager_ShootsTheShipsTablesAndFollowsUpgradesAndPowerMode()
    {
        World(3);
        ud.buyPlaneData[3].Primaryweaponlv = 5;
        ud.buyPlaneData[3].Secondlyweaponlv = 4;
        Player();
        PlayerControl.Instance.IsControll = true;
        Run(0.25f);
        var first = Live<BulletManager>("pBullet3").Single();
        // The first bullet leans 5 degrees and carries power 30.
        Assert.True(Mathf.Abs(first.transform.eulerAngles.z - 5) < 1e-3f && first.pow == 30);
        Run(0.05f);
        Assert.Equal(2, Count("pBullet3"));
        Run(2f);   // one burst: 10 volleys of 2, then a pause; missiles at 1 s and 2 s
        // Ten weapon sounds for 20 bullets means one sound per volley of two, and two missile
        // sounds for four missiles means one per pair.
        Assert.Equal((20, 4, 10, 2), (Count("pBullet3"), Count("pMissile"), Played("player_weapon1"), Played("player_missile")));
        // The leftmost missile flash sits 0.2 left of the gun at (0, 1) and uses the same 5 degree
        // lean.
        var fx = Live<Transform>("fx-missileFire").OrderBy(t => t.position.x).First();
        Near(new Vector3(-0.2f, 1, 0), fx.position);
        Assert.Equal(5f, fx.eulerAngles.z, 3);

        ud.buyPlaneData[2].Primaryweaponlv = 8;
        ud.buyPlaneData[3].Primaryweaponlv = 1;
        // 162 frames add 10 more bullets, for 30 in all, because Count is cumulative across the
        // whole test.
        Run(162 / 64f);
        Assert.Equal(30, Count("pBullet3"));
        gd.PowerMode = 1;
        // In power mode the same 162 frames add 20 bullets rather than 10.
        Run(162 / 64f);
        Assert.Equal(50, Count("pBullet3"));
        gd.PowerMode = 0;
        game.SendEvent("GAMEOVER");
        // After GAMEOVER another 10 bullets still come, giving 60 in all, and the weapon sound
        // total reaches 40.
        Run(162 / 64f);
        Assert.Equal((60, 40), (Count("pBullet3"), Played("player_weapon1")));
    }

    [Fact]
    public void FireManager_SubGunsFireTheirOwnTables()
    {
        World(4);
        ud.buyPlaneData[4].Primaryweaponlv = 1;
        ud.buyPlaneData[4].Secondlyweaponlv = 0;
        Player();
        PlayerControl.Instance.IsControll = true;
        Run(2.3f);
        // Ship 4's sub guns fire their own pSubBullet, one for every two main bullets: 10 and 5
        // after 2.3 s.
        Assert.Equal((10, 5), (Count("pBullet4"), Count("pSubBullet")));
        gd.PowerMode = 1;
        Run(162 / 64f);
        // In power mode both counts grow by twice the normal amount, to 30 and 15.
        Assert.Equal((30, 15), (Count("pBullet4"), Count("pSubBullet")));
    }

    [Fact]
    public void Laser_DrawsItsCurveAndHitBoxesAndFollowsPowerPauseHitsAndBosses()
    {
        World(6);
        ud.buyPlaneData[6].Primaryweaponlv = 2;
        var pm = Player();
        Run(0.1f);
        var cv = Spawned.all.Single(t => t.name == "Laser").GetComponent<Curver>();
        // The laser exists but stays hidden until the player has control.
        Assert.False(cv.gameObject.activeSelf);
        PlayerControl.Instance.IsControll = true;
        Run(0.1f);
        var audio = cv.GetComponent<AudioSource>();
        Assert.Equal((true, "player_laser"), (audio.isPlaying, audio.clip.name));
        var line = cv.GetComponent<LineRenderer>();
        // 24 line points for the curve's six nodes at smoothLine 4; the line starts at obj[0] and
        // ends at obj[5], and point 12 bends right because of p2.
        Assert.Equal((true, 0.5f, 24), (line.enabled, line.startWidth, line.positionCount));
        Near(new Vector3(0, 10.3f, 0.5f), cv.obj[5].position);
        Near(cv.obj[0].position, line.GetPosition(0));
        Near(cv.obj[5].position, line.GetPosition(23));
        Assert.InRange(line.GetPosition(12).x, 0.01f, 0.5f);
        var boxes = Object.FindObjectsOfType<BoxCollider2D>().Where(b => b.transform.parent == cv.transform).ToList();
        // One trigger box per segment between neighbouring line points, so 24 points give 23
        // boxes; Collider_0 sits at the midpoint of points 0 and 1.
        Assert.Equal(23, boxes.Count);
        Assert.All(boxes, b => Assert.True(b.tag == "laser" && b.gameObject.layer == 8 && b.isTrigger && Mathf.Abs(b.size.y - 0.2f) < 1e-4f));
        Near((line.GetPosition(0) + line.GetPosition(1)) / 2, boxes.Single(b => b.name == "Collider_0").transform.position);
        var offset = cv.materials[0].GetTextureOffset("_MainTex");
        Run(0.05f);
        // The texture offset scrolls each frame while its x scale follows the beam length times
        // 0.13.
        Assert.NotEqual(offset, cv.materials[0].GetTextureOffset("_MainTex"));
        Assert.Equal(cv.length * 0.13f, cv.materials[0].GetTextureScale("_MainTex").x, 3);

        var boss = new GameObject("boss") { tag = "boss" };
        boss.transform.position = new Vector3(0, 6, 0);
        var far = new GameObject("far").transform;
        far.position = new Vector3(0, 9, 0);
        cv.LaserHit(boss.transform);
        // Of the two hits only the nearer boss-tagged target counts: the end stops 0.5 short of
        // the boss at y = 6, and far at y = 9 is ignored.
        cv.LaserHit(far);
        Run(0.05f);
        Assert.Equal(Vector3.Distance(boss.transform.position, cv.transform.position) - 0.5f, cv.obj[5].localPosition.y, 3);
        cv.LaserHitEnd(boss.transform);
        Run(0.05f);
        // LaserHitEnd returns the end to EndPoint.maxY, 10.
        Assert.Equal(10f, cv.obj[5].localPosition.y, 3);

        boss.SetActive(false);
        gd.PowerMode = 1;
        // Power mode switches at once to the second material and the plasma sound, with no frame
        // needed.
        Assert.Equal((cv.materials[1], true, "player_plasma"), (line.sharedMaterial, audio.isPlaying, audio.clip.name));
        for (int i = 0; i < 10; i++) { pm.transform.position += new Vector3(0.05f, 0, 0); Host.RunFrame(); }
        // In power mode with no active boss the end swings to x = +5 after moving right for 10
        // frames, and to -5 after moving left.
        Near(new Vector3(5, 10, 0), cv.obj[5].localPosition);
        for (int i = 0; i < 10; i++) { pm.transform.position -= new Vector3(0.05f, 0, 0); Host.RunFrame(); }
        Near(new Vector3(-5, 10, 0), cv.obj[5].localPosition);
        boss.SetActive(true);
        new GameObject("boss2") { tag = "boss" }.transform.position = new Vector3(2, 4, 0);
        Run(0.05f);
        // With two bosses active the end goes to boss2 at (2, 4), the nearer one.
        Near(new Vector3(2, 4, 0.5f), cv.obj[5].position);
        GameControl.PauseGame();
        Assert.False(audio.isPlaying);
        GameControl.ResumeGame();
        Assert.True(audio.isPlaying);
        gd.PowerMode = 0;
        Run(0.05f);
        Assert.Same(cv.materials[0], line.sharedMaterial);
        Near(new Vector3(0, 10, 0), cv.obj[5].localPosition);
        PlayerControl.Instance.IsControll = false;
        // Taking control away hides the laser again at once.
        Assert.False(cv.gameObject.activeSelf);
    }

    /// <summary>
    /// Registers a named iTween path from the given nodes.
    /// </summary>
    static void Path(string name, params Vector3[] nodes) => Make<iTweenPath>(new GameObject(name), p => { p.pathName = name; p.nodes = nodes.ToList(); });
    static readonly PatternItem Right = new PatternItem { patternName = "right" };

    EnemyManager Enemy(int hp, int fireLevel, params PatternItem[] legs)
    {
        // The path is created only once per scene, because Enemy is called more than once in a
        // test.
        if (iTweenPath.GetPath("right") == null) Path("right", new Vector3(-4, 5, 0), new Vector3(4, 5, 0));
        var e = Prefab("enemy", "enemy");
        Child(e, "anchor");
        var em = e.AddComponent<EnemyManager>();
        (em.speed, em.fireLevel, em.exp) = (4, fireLevel, Prefab("boom"));
        // The enemy is configured on the prefab and then spawned through the pool, so the live
        // instance is a pooled copy.
        em = PoolManagerUtility.Spawn("", e).GetComponent<EnemyManager>();
        // enemyPosition (0, 1, 0) offsets every path; for example "right" runs along y = 5 + 1 =
        // 6.
        em.Init(new PatternOption { hp = hp, enemyPosition = new Vector3(0, 1, 0), pattern = legs });
        return em;
    }

    [Fact]
    public void EnemyManager_FliesItsPatternsShootsAtThePlayerAndDiesByBullets()
    {
        World(1);
        Player();
        Path("down", new Vector3(4, 5, 0), new Vector3(4, -1, 0));
        var em = Enemy(100, 7, Right, new PatternItem { patternName = "down", patternSpeed = 3 });
        Run(1.05f);
        // At speed 4 for 1.05 s the enemy moves 4.2 from x = -4 to 0.2 on y = 6, facing along its
        // travel.
        Near(new Vector3(0.2f, 6, 0), em.transform.position, 0.05f);
        Near(Vector3.right, em.transform.up, 0.01f);
        var eb = Live<EnemyBulletManager>("eBullet_1").Single();
        // The enemy bullet points down at the player and, at fire level 7, has power 100.
        Near(Vector3.down, eb.transform.up, 0.05f);
        Assert.Equal(100, eb.pow);
        Run(1.0f);
        Assert.True(Quaternion.Angle(Quaternion.identity, em.transform.Find("anchor").localRotation) > 0.5f);
        Run(0.05f);
        Assert.Equal(1, Count("eBullet_1"));
        Run(0.4f);
        // The right leg ends at 2 s. At speed 3 the down leg covers 1.5 in the remaining 0.5 s
        // (2.5 s in all), taking y from 6 to 4.5.
        Near(new Vector3(4, 4.5f, 0), em.transform.position, 0.1f);
        Near(Vector3.down, em.transform.up, 0.01f);
        Assert.Equal(2, Count("eBullet_1"));

        for (int i = 0; i < 4; i++)
        {
            var shot = Spawn<BulletManager>("pBullet1");
            shot.pow = 30;
            Hit(em, shot);
            // The first 30-power hit takes hp from 100 to 70, returns the bullet and shows one
            // pHit. By the fourth hit the total of 120 exceeds 100.
            if (i == 0) Assert.Equal((70, false, 1), (em.hp, shot.gameObject.activeSelf, Live<Transform>("pHit").Length));
        }
        Assert.False(em.gameObject.activeSelf);
        Vector3 at = em.transform.position;
        // Explosion, coin and flower all appear where the enemy died.
        Near(at, Live<Transform>("boom").Single().position);
        Near(at, Live<CoinAnim>("coin").Single().transform.position);
        Near(at, Live<FlowerAnim>("flower").Single().transform.position);
    }

    [Fact]
    public void EnemyManager_ReversesOrRepeatsAsFlagged()
    {
        World(1);
        Player();
        var back = Enemy(100, 0, new PatternItem { patternName = "right", autoReverse = true });
        var again = Enemy(100, 0, new PatternItem { patternName = "right", isRepeat = true });
        Run(3f);
        // After 3 s, autoReverse has gone 2 s out and 1 s back to x = 0, facing left. isRepeat has
        // restarted at x = -4 and reached 0, facing right.
        Near(new Vector3(0, 6, 0), back.transform.position, 0.1f);
        Near(Vector3.left, back.transform.up, 0.01f);
        Near(new Vector3(0, 6, 0), again.transform.position, 0.1f);
        Near(Vector3.right, again.transform.up, 0.01f);
    }

    [Fact]
    public void EnemyManager_LaserDamagesInBatchesKillsWhenStrongerAndNoListKillsSilently()
    {
        World(1);
        Player();
        var beam = (BoxCollider2D)Contact("laser");
        beam.size = new Vector2(1, 0.3f);
        beam.transform.SetParent(new GameObject("laser").AddComponent<Curver>().transform);
        var em = Enemy(1000, 0, Right);
        Hit(em, beam);
        Run(0.05f);
        Assert.Equal(1000, em.hp);
        // Trace: 200.1 * 7 / 64 = 21.88, cast to int gives 21 hp per batch. None lands in the
        // first 0.05 s, one by 0.15 s.
        int batch = (int)(200.1f * 7 / 64);
        Run(0.1f);
        Assert.Equal(1000 - batch, em.hp);
        Run(0.5f);
        Hit(em, beam, "OnTriggerExit2D");
        Run(0.5f);
        // Damage stops at the trigger exit, so the total is six batches: 1000 - 126 = 874.
        Assert.Equal(1000 - 6 * batch, em.hp);

        gd.PowerMode = 1;
        var weak = Enemy(250, 0, Right);
        Hit(weak, beam);
        // In power mode the beam takes out a 250 hp enemy on first contact.
        Assert.False(weak.gameObject.activeSelf);
        em.DestructionNoList();
        Assert.False(em.gameObject.activeSelf);
        // Two explosions but only one coin: the test expects DestructionNoList to drop no coin.
        Assert.Equal((2, 1), (Count("boom"), Count("coin")));
    }

    [Fact]
    public void PlaneManager_FliesInUnderItsShieldTakesHitsInOrderAndGoesDown()
    {
        World(3);
        gd.Shield = ud.Shield = 1;
        var pm = Player();
        // Building the planes reports HP 100 once.
        Assert.Equal(("Player002", 100), (pm.mainPlanes.name, hpLog.Single()));
        Assert.Same(pm.anchor.transform, pm.mainPlanes.transform.parent);
        pm.StartAnim();
        Assert.True(pm.mainPlanes.transform.localPosition.y < -1);
        var enemy = Contact("enemy");
        var shield = Spawned.all.Single(t => t.name == "shield").gameObject;
        Run(0.5f);
        Hit(pm, enemy);
        // A hit during the fly-in costs no HP and plays the shield's hit state.
        Assert.Equal((100, "hit"), (pm.hp, shield.GetComponent<Animator>().currentState));
        Run(1f);
        Near(Vector3.zero, pm.mainPlanes.transform.localPosition, 0.1f);
        Assert.Equal("stage", story.ActiveStateName);
        Run(2f);
        Assert.Equal((false, "stage"), (shield.activeSelf, story.ActiveStateName));

        var hit = GameObjectProvider.Instance.GetObject("hitDamage");
        Hit(pm, enemy);
        // With a shield charge the hit is blocked and costs no HP. The charge drops to 0 in both
        // game and user data, and the save is logged.
        Assert.Equal((true, true, 100, 0, 0), (hit.activeSelf, shield.activeSelf, pm.hp, gd.Shield, ud.Shield));
        Assert.Contains(Host.Logs, l => l.Contains("SaveUserData"));
        Run(3.5f);
        Assert.False(hit.activeSelf || shield.activeSelf);
        var cam = CameraControl.Instance.transform;
        Hit(pm, enemy);
        Assert.Equal((90, 1), (hpLog.Last(), Played("player_damage")));
        Host.RunFrame();
        // A damaging hit shakes the camera on the next frame; 0.5 s later it is back at rest and
        // hitDamage is hidden.
        Assert.NotEqual(Vector3.zero, cam.localPosition);
        Run(0.5f);
        Assert.Equal((Vector3.zero, false), (cam.localPosition, hit.activeSelf));

        var shot = Spawn<EnemyBulletManager>("eBullet_1");
        shot.pow = 95;
        PlayerControl.Instance.IsControll = true;
        var plane = pm.mainPlanes;
        Hit(pm, shot);
        // A 95-power bullet against 90 HP is clamped to 0 rather than going negative.
        Assert.Equal(new[] { 100, 90, 0 }, hpLog);
        Assert.Equal((false, false, "over"), (shot.gameObject.activeSelf, PlayerControl.Instance.IsControll, story.ActiveStateName));
        Near(plane.transform.position, Live<Transform>("bigBoom").Single().position);
        Host.RunFrame();
        // Destroy takes effect at the end of the frame, and Unity's overloaded == then reports the
        // plane as null.
        Assert.True(plane == null);
    }

    [Fact]
    public void PlaneManager_TutorialSideStepsAndIgnoredHitsThenDodges()
    {
        World(1);
        var pm = Player();
        Run(3.5f);
        var enemy = Contact("enemy");
        SettingData.Instance.tutorialStep = 0;
        // While tutorialStep is 0 the hit is ignored; so is the hit in tutorial mode at 404.
        Hit(pm, enemy);
        SettingData.Instance.tutorialStep = 1;
        gd.gameMode = DCGameMode.Tutorial;
        Hit(pm, enemy);
        // Being past x = 5.5 sends ENEMY-RIGHT to the tutorial FSM, and -5.5 sends ENEMY-LEFT.
        pm.transform.position = new Vector3(5.5f, 0, 0);
        Host.RunFrame();
        Assert.Equal("right", tut.ActiveStateName);
        tut.Fsm.Start("wait-rightSide");
        pm.transform.position = new Vector3(-5.5f, 0, 0);
        Host.RunFrame();
        Assert.Equal("left", tut.ActiveStateName);
        gd.gameMode = DCGameMode.Normal;
        gd.StageClear = 1;
        // During a stage clear the hit is ignored as well.
        Hit(pm, enemy);
        gd.StageClear = 0;
        Set(pm, "dodge", 1000f);
        Hit(pm, enemy);
        // Full HP, one dodge effect, one dodge sound and no damage sound show that every hit in
        // this test was ignored or dodged.
        Assert.Equal((100, 1, 1, 0), (pm.hp, Live<Transform>("fx-dodge").Length, Played("player_dodged"), Played("player_damage")));
    }

    [Fact]
    public void PlaneManager_LaserAndBossContactHurtOverTimeAndFlowersAddWings()
    {
        World(1);
        var pm = Player();
        Run(3.5f);
        var laser = Contact("eLaser");
        Hit(pm, laser);
        for (int i = 0; i < 100; i++) { Host.RunFrame(0.01f); Hit(pm, laser, "OnTriggerStay2D"); }
        // Staying in an enemy laser for 1 s of 0.01 s frames costs 40 to 50 HP in steps of 5.
        Assert.True(pm.hp >= 50 && pm.hp <= 60 && pm.hp % 5 == 0);
        int hp = pm.hp;
        var boss = Contact("boss");
        Hit(pm, boss);
        for (int i = 0; i < 120; i++) { Host.RunFrame(0.01f); Hit(pm, boss, "OnTriggerStay2D"); }
        // Staying on a boss for 1.2 s costs exactly 30 HP.
        Assert.Equal(hp - 30, pm.hp);

        int wing = ud.Wing;
        var flower = Spawn<FlowerAnim>("flower");
        flower.Init(Vector3.zero);
        Hit(pm, flower);
        Assert.Equal((wing + 1, false, 1, 1), (ud.Wing, flower.gameObject.activeSelf, Live<Transform>("ptc-itemGet").Length, Played("game_flower")));
    }
    [Fact]
    public void TiltManager_BanksTowardTheMoveAndEasesBack()
    {
        World(1);
        var pm = Player();
        var body = pm.mainPlanes.transform.Find("body");
        PlayerControl.Instance.IsControll = true;
        Host.RunFrame();
        for (int i = 0; i < 30; i++) { pm.transform.position += new Vector3(0.05f, 0, 0); Host.RunFrame(); }
        // After 30 frames of moving right the body is turned -45 degrees around Y and the
        // direction reads right.
        Assert.Equal((PlaneDir.right, 0f), (pm.mainPlanes.GetComponent<TiltManager>().currentDir, Mathf.Round(Quaternion.Angle(Quaternion.Euler(0, -45, 0), body.localRotation))));
        Run(1.5f);
        Assert.True(Quaternion.Angle(Quaternion.identity, body.localRotation) < 1f);
        pm.transform.position += new Vector3(-1, 0, 0);
        Host.RunFrame();
        Assert.True(Quaternion.Angle(Quaternion.identity, body.localRotation) > 1f);
        PlayerControl.Instance.IsControll = false;
        Host.RunFrame();
        // Losing control snaps the body level at once rather than easing back.
        Assert.Equal(Quaternion.identity, body.localRotation);
    }

    [Fact]
    public void Pickups_CoinFliesToThePlayerAndFlowerBouncesTenSeconds()
    {
        World(1);
        Player();
        gd.EnemyExplode("ENEMY", new Vector3(1, 2, 0));
        var coin = Live<CoinAnim>("coin").Single().transform;
        coin.GetComponent<CoinAnim>().AddCoin(3, new Vector3(1, 2, 0));
        var flower = Live<FlowerAnim>("flower").Single().transform;
        Run(0.5f);
        // Halfway through, the coin's scale is near 0.5 as it shrinks toward the player.
        Assert.Equal(0.5f, coin.localScale.x, 1);
        Run(1.15f);
        Assert.Equal((false, 3, 1), (coin.gameObject.activeSelf, gd.GetCoin, Played("game_coin")));
        // The pickup effect shows at the player's origin, where the coin was collected.
        Near(Vector3.zero, Live<Transform>("ptc-itemGet").Single().position);
        bool Inside() => Mathf.Abs(flower.position.x) < 3.1f && Mathf.Abs(flower.position.y) < 4.1f;
        // 0.5 + 1.15 s already passed, plus 534 / 64 = 8.34 s, is 9.99 s, just under the 10 s the
        // flower stays inside its bounds.
        for (int i = 0; i < 534; i++) { Host.RunFrame(1f / 64); Assert.True(Inside()); } // up to 10 s after Init
        Run(20f);
        Assert.False(Inside());
    }

    [Fact]
    public void WeaponPreview_ShowsTheFiringPlaneHoveringUntiltedInItsViewport()
    {
        World(3);
        ud.buyPlaneData[3].Primaryweaponlv = 5;
        var cam = new GameObject("subCam") { tag = "SubCamera" };
        var anchor = Child(cam, "anchor");
        var view = cam.AddComponent<Camera>();
        var wcm = Make<WeaponCameraManager>(cam, w => w.anchor = anchor);
        var ui = new GameObject("ui") { tag = "UICam" }.AddComponent<Camera>();
        Transform bl = Child(ui.gameObject, "bl", -1, -2).transform, tr = Child(ui.gameObject, "tr", 2, 1).transform;
        Make<CamViewportUpdate>(new GameObject("vp"), v => { v.cameraTag = "SubCamera"; v.uiCamTag = "UICam"; v.blPoint = bl; v.trPoint = tr; });
        PlayerControl.Instance.IsControll = true;
        // With ship 3 chosen, InitPlanes(1) puts Player002 under the preview camera's anchor.
        wcm.InitPlanes(1);
        var plane = anchor.transform.GetChild(0);
        Assert.Equal("Player002", plane.name);
        Run(1f);
        // The preview plane fires and hovers, yet its body never tilts.
        Assert.True(Count("pBullet3") > 2 && plane.localPosition.magnitude > 0.1f);
        Assert.Equal(Quaternion.identity, plane.Find("body").localRotation);
        Vector3 b = ui.WorldToViewportPoint(bl.position), t = ui.WorldToViewportPoint(tr.position);
        Near(new Vector3(b.x, b.y, 0), new Vector3(view.rect.x, view.rect.y, 0));
        // CamViewportUpdate sets the sub camera's rect to the bl and tr points as the UI camera
        // sees them.
        Near(t - b, new Vector3(view.rect.width, view.rect.height, t.z - b.z));
        wcm.SetWeaponLv(0, 2);
        int n = Count("pBullet3");
        Run(3f);
        // Main weapon level 0 stops the bullets while missile level 2 starts missiles.
        Assert.True(n == Count("pBullet3") && Count("pMissile") > 0);
        cam.SetActive(false);
        Host.RunFrame();
        // Disabling the preview camera destroys its plane; Unity's bool conversion reads false for
        // a destroyed object.
        Assert.False(plane);
    }

    [Fact]
    public void WeaponPreview_LaserInPowerModeEndsAtTheBoss()
    {
        World(6);
        var cam = new GameObject("subCam") { tag = "SubCamera" };
        var wcm = Make<WeaponCameraManager>(cam, w => w.anchor = Child(cam, "anchor"));
        PlayerControl.Instance.IsControll = true;
        wcm.InitPlanes(0);
        wcm.SetWeaponLv(2, 0);
        gd.PowerMode = 1;
        new GameObject("boss") { tag = "boss" }.transform.position = new Vector3(2, 4, 0);
        Run(0.1f);
        var end = Live<Curver>("Laser").Single().obj[5].position;
        // Only x and y are compared, because the beam end carries its own z.
        Near(new Vector3(2, 4, 0), new Vector3(end.x, end.y, 0));
    }

    [Fact]
    public void Effects_SoundOncePerFrameAsParticlesComeAndGoAndFxGoBackToThePool()
    {
        World(1);
        var ps = new GameObject("ptc").AddComponent<ParticleSystem>();
        Make<ParticleEmitToSoundPop>(ps.gameObject, p => { p.OnBirthSound = "pop"; p.OnDeathSound = "end"; });
        Host.RunFrame();
        ps.Emit(3);
        Host.RunFrames(2);
        ps.Emit(1);
        Host.RunFrame();
        ps.Clear();
        Host.RunFrame();
        // Births in two separate frames give two pops, not four: sound is played at most once per
        // frame. Clearing the particles gives one end sound.
        Assert.Equal((2, 1), (Played("pop"), Played("end")));
        var fxPrefab = Prefab("fx").AddComponent<FXDestroyObject>().gameObject;
        var fx = PoolManagerUtility.Spawn("fx", fxPrefab);
        fx.GetComponent<FXDestroyObject>().EndAnimation();
        Assert.False(fx.gameObject.activeSelf);
        // EndAnimation deactivates the effect and returns it to the pool, so the next spawn reuses
        // the same instance.
        Assert.Same(fx, PoolManagerUtility.Spawn("fx", fxPrefab));
    }

    [Fact]
    public void DebugTools_StepLevelsPatternsAndShipsAndForceTheEnds()
    {
        World(3);
        ud.buyPlaneData[3].Primaryweaponlv = 5;
        ud.buyPlaneData[3].Secondlyweaponlv = 2;
        ud.buyPlaneData[0].Primaryweaponlv = 1;
        (ud.buyPlaneData[1].Primaryweaponlv, ud.buyPlaneData[1].Secondlyweaponlv) = (3, 2);
        var pm = Player();
        var fm = pm.mainPlanes.GetComponent<FireManager>();
        System.Func<Text> text = () => new GameObject("t").AddComponent<Text>();
        var bl = Make<BulletLevelTest>(new GameObject("bl"), c => c.con = text());
        var ml = Make<MissileLevelTest>(new GameObject("ml"), c => c.con = text());
        var bt = Make<BulletTypeTest>(new GameObject("bt"), c => c.con = text());
        var pl = Make<PatternLevelTest>(new GameObject("pl"), c => c.con = text());
        var dd = Make<DebugData>(new GameObject("dd"), c => { c.MainPM = text(); c.bhpUI = new GameObject("bhp").AddComponent<BossHPGaugeUI>(); });
        Host.RunFrame();
        bl.ButtonAct_Right();
        ml.ButtonAct_Left();
        // One step each way moves the levels from 5 and 2 to 6 and 1.
        Assert.Equal((6, 1), (fm.bulletLevel, fm.missileLevel));
        for (int i = 0; i < 4; i++) bl.ButtonAct_Right();
        // Four more steps stop at 8, not 10.
        Assert.Equal(8, ud.buyPlaneData[3].Primaryweaponlv);

        Assert.Equal("pattern", game.ActiveStateName);
        pl.ButtonAct_Left();
        // Stepping left from pattern 0 wraps to PatternData.dict.Count; each pattern change also
        // toggles the game FSM between pattern and play.
        Assert.Equal((PatternData.dict.Count, "play"), (gd.GamePattern, game.ActiveStateName));
        pl.ButtonAct_Right();
        Assert.Equal((0, "pattern"), (gd.GamePattern, game.ActiveStateName));

        gd.StageClear = 2;
        var boss = new GameObject("boss") { tag = "boss" };
        dd.bhpUI.bossTime = 30;
        dd.ButtonAct_Destroy3();
        Host.RunFrame();
        // Destroy3 writes the stage text, jumps to the last pattern of stage 0 and destroys the
        // boss by the next frame.
        Assert.Equal(("StageClear : 2", AppData.Instance.stageData[0].patternOrder.Length - 1, false), (dd.MainPM.text, gd.GamePatternOrder, (bool)boss));
        gd.Resurrection = 1;
        dd.ButtonAct_Destroy2();
        // Destroy2 zeroes the boss timer, ends the story and plays the plane explosion, even with
        // a resurrection in stock.
        Assert.Equal((0f, "over", 1), (dd.bhpUI.bossTime, story.ActiveStateName, Live<Transform>("planeDestroy").Length));

        bt.ButtonAct_Left();
        bt.ButtonAct_Left();
        // Two steps left take ship 3 to 1 and send the game FSM to main.
        Assert.Equal((1, "main"), (ud.Lastship, game.ActiveStateName));
        bl.ButtonAct_Right();
        ml.ButtonAct_Right();
        Assert.Equal((4, 3), (ud.buyPlaneData[1].Primaryweaponlv, ud.buyPlaneData[1].Secondlyweaponlv));
        pm.InitPlanes();
        Host.RunFrame();
        // Rebuilding the planes after the ship change loads Player000.
        Assert.Equal("Player000", pm.mainPlanes.name);
        bt.ButtonAct_Left();
        // Stepping left from ship 1 wraps to ship 6.
        Assert.Equal(6, ud.Lastship);
    }
}
