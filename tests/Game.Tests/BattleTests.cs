/*
 * Each test rebuilds a small battle: a main camera carrying the camera controller and a castle of
 * 120 life, a music manager holding clips named after Sounds, and an arrow prefab. Bosses,
 * soldiers, enemies and stop lines are then added as objects set up while inactive. Tests move the
 * engine clock and read positions, life, animation state, played clip names, clone counts and
 * loaded levels, using Seed to fix random draws where the code picks by chance. Static game state
 * is reset first because it outlives a test, and Dispose fails any test that left an engine error.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

// The boss, the melee soldiers and the archers, in a scene joined as the battle scene joins them.
public class BattleTests : IDisposable
{
    /// <summary>
    /// These are the clip names the tests expect to hear; the manager gets one clip per name, in
    /// this order.
    /// </summary>
    static readonly string[] Sounds = "ROAR ATK MAGIC DIE FIRE_EXP MAGIC_TAIL SOD_ATK1 SOD_ATK2 ARROW SOD_DIE1 SOD_DIE2 SOD_DIE3 SOD_DIE4".Split(' ');
    readonly Castle castle;
    readonly GameObject arrow;

    public BattleTests()
    {
        Engine.Reset();
        BossAI3d.isArrived = false;
        GameConstants.Stage = 1;
        GameConstants.KillEnemyNum = GameConstants.BloodLv = GameConstants.BarracktLv = GameConstants.GjLv = GameConstants.FtLv = GameConstants.QbLv = 0;
        GameObject cam = Obj("MainCamera", 0, 0, -10, 0, 0), mm = Obj("MM", 0, 0, -10, 0, 0);
        cam.AddComponent<Camera>();
        cam.AddComponent<CameraCtr>();
        (castle = cam.AddComponent<Castle>()).totalLife = 120;
        cam.SetActive(true);
        mm.AddComponent<MusicManager>().sounds = Array.ConvertAll(Sounds, n => new AudioClip { name = n });
        mm.SetActive(true);
        // The arrow prefab's box is solid, not a trigger, unlike the boxes Obj makes.
        arrow = Engine.NewPrefab("arrow");
        arrow.AddComponent<BoxCollider>().size = new Vector3(0.1f, 0.1f, 1);
        arrow.AddComponent<ArrowMan_Arrow>();
    }

    public void Dispose() { Assert.Empty(Engine.Errors); }

    /// <summary>An inactive object, with a trigger box w x h (depth 1) when w > 0.</summary>
    static GameObject Obj(string tag, float x, float y, float z, float w, float h)
    {
        GameObject go = new GameObject(tag ?? "obj");
        go.SetActive(false);
        if (tag != null) go.tag = tag;
        go.transform.position = new Vector3(x, y, z);
        if (w > 0) { BoxCollider c = go.AddComponent<BoxCollider>(); c.size = new Vector3(w, h, 1); c.isTrigger = true; }
        return go;
    }

    static GameObject Child(GameObject parent, string tag = null)
    {
        GameObject go = Obj(tag, 0, 0, 0, 0, 0);
        go.transform.parent = parent.transform;
        go.transform.localPosition = Vector3.zero;
        go.SetActive(true);
        return go;
    }

    static GameObject Prefab(string name, string tag = "Untagged")
    {
        GameObject go = Engine.NewPrefab(name);
        go.tag = tag;
        return go;
    }

    /// <summary>
    /// Instantiated copies are named after their prefab plus "(Clone)", so this counts the live
    /// copies of one prefab.
    /// </summary>
    static int Count(string prefab)
    {
        int n = 0;
        foreach (Transform t in Object.FindObjectsOfType(typeof(Transform))) if (t.name == prefab + "(Clone)") n++;
        return n;
    }

    static List<string> Played() { return AudioSource.Played.ConvertAll(p => p.clip.name); }

    /// <summary>Sets the first seed whose draws satisfy want.</summary>
    static void Seed(Func<bool> want)
    {
        // want makes its own draws from each trial seed, so it must draw in the same order the
        // code under test will; setting the chosen seed again replays those same draws for the
        // game. The loop does not end if no seed fits.
        int s = 0;
        do Random.seed = ++s; while (!want());
        Random.seed = s;
    }

    /// <summary>
    /// A thin trigger, 0.05 wide and 1 tall, at x.
    /// </summary>
    static void Line(string tag, float x) { Obj(tag, x, 0, 0, 0.05f, 1).SetActive(true); }

    static EnemyAI2d Enemy(string tag, int type, float x, float y, float z, float life = 50, float size = 0.3f)
    {
        GameObject go = Obj(tag, x, y, z, size, size);
        EnemyAI2d e = go.AddComponent<EnemyAI2d>();
        e.aiType = type; e.life = life;
        go.SetActive(true);
        return e;
    }

    static tk2dSpriteAnimation Clips()
    {
        // Clips from index 2 on play once; frame 2 is the event frame of attack and of the two
        // archer attacks.
        string[] names = "idle walk attack die TurnLeft AttackSkyRight AttackLand".Split(' ');
        tk2dSpriteAnimation a = new tk2dSpriteAnimation { clips = new tk2dSpriteAnimationClip[names.Length] };
        for (int i = 0; i < names.Length; i++)
        {
            tk2dSpriteAnimationClip c = a.clips[i] = new tk2dSpriteAnimationClip { name = names[i], frames = new tk2dSpriteAnimationFrame[4] };
            if (i > 1) c.wrapMode = tk2dSpriteAnimationClip.WrapMode.Once;
            for (int f = 0; f < 4; f++) c.frames[f] = new tk2dSpriteAnimationFrame { spriteId = i * 10 + f, isEvent = f == 2 && (i == 2 || i > 4) };
        }
        return a;
    }

    /// <summary>aiType 0-2 melee; 3 an archer: a 1.5 x 2 range box and a body child (aiType 4, tag Soldiers).</summary>
    SoldiersAI2d Soldier(int type, float x, float z, float speed = 0.3f)
    {
        bool archer = type == 3;
        GameObject go = Obj(archer ? "Untagged" : "Soldiers", x, 0, z, archer ? 1.5f : 0.3f, archer ? 2 : 0.3f);
        go.AddComponent<tk2dAnimatedSprite>().anim = Clips();
        SoldiersAI2d s = go.AddComponent<SoldiersAI2d>();
        // By the upgrade test, each level adds a tenth of the base: BloodLv 3 gives 100 * 1.3 =
        // 130 life, and BarracktLv 2 gives 10 * 1.2 = 12 damage.
        s.aiType = type; s.life = 100; s.lifeFactor = 0.1f; s.damage = 10; s.dmgFactor = 0.1f; s.MoveSpeed = speed;
        s.ArrowMan_ArrowPrefab = arrow;
        // The blood bar child's x scale follows the life ratio.
        Child(go).AddComponent<BloodBar>();
        if (archer)
        {
            GameObject body = Child(go, "Soldiers");
            body.AddComponent<BoxCollider>().size = new Vector3(0.3f, 0.3f, 1);
            body.AddComponent<SoldiersAI2d>().aiType = 4;
        }
        go.SetActive(true);
        return s;
    }

    /// <summary>A boss with a 0.6 wide reach, damage 10 growing 50% a stage, every clip 1 s long.</summary>
    static BossAI3d Boss(float x)
    {
        GameObject go = Obj(null, x, 0, 0, 0.6f, 1);
        BossAI3d b = go.AddComponent<BossAI3d>();
        b.boss = go;
        Animation an = go.AddComponent<Animation>();
        string[] n = "idle walk magicCall magicFire dizzy attackLand attackLand2 earthquake die roar".Split(' ');
        AnimationClip[] c = new AnimationClip[n.Length];
        for (int i = 0; i < n.Length; i++)
        {
            // Every clip lasts 1 s; the first five loop and the rest play once.
            c[i] = new AnimationClip { name = n[i], length = 1f, wrapMode = i < 5 ? WrapMode.Loop : WrapMode.Once };
            an.AddClip(c[i], n[i]);
        }
        b.idleAnim = c[0]; b.walkAnim = c[1]; b.magicCallAnim = c[2]; b.magicFireAnim = c[3]; b.dizzyAnim = c[4];
        b.attackLandAnim = c[5]; b.attackLand2Anim = c[6]; b.earthquakeAnim = c[7]; b.dieAnim = c[8]; b.roaringAnim = c[9];
        b.attackPoint = Child(go).transform; b.dizzyPoint = Child(go).transform;
        b.fireRainStart = Child(go); b.callEnemyStart = Child(go); b.soulEnd = Child(go);
        ParticleEmitter[] p = { Child(go).AddComponent<ParticleEmitter>(), Child(go).AddComponent<ParticleEmitter>(), Child(go).AddComponent<ParticleEmitter>() };
        b.repelSmoke = p[0]; b.breathSmoke = p[1]; b.dieSmoke = p[2];
        b.earthquackPrefab = Prefab("quake"); b.soulPrefab = Prefab("soul"); b.dizzyPrefab = Prefab("dizzy", "DizzyEffect");
        b.fireRainPrefab = Prefab("rain"); b.ImmunePrefab = Prefab("immune", "Immune");
        b.bossCallWave1 = Prefab("wave1"); b.bossCallWave2 = Prefab("wave2"); b.bossCallWave3 = Prefab("wave3"); b.bossCallWave4 = Prefab("wave4");
        b.bossLight1 = b.bossLight2 = Prefab("light");
        b.damage = 10; b.dmgFactor = 0.5f;
        go.SetActive(true);
        return b;
    }

    [Fact]
    public void BossWalksToTheLineDrainsTheCastleThenIsStunnedPushedBackAndRoarsImmune()
    {
        BossAI3d b = Boss(0.9f);
        // Starting at 0.9, the boss walks left and stops just short of 0.6, where it counts as
        // arrived; during the next second it stands still and casts the draining magic fire.
        Engine.Run(2.1f);
        float x = b.transform.position.x;
        Assert.True(BossAI3d.isArrived);
        Assert.InRange(x, 0.59f, 0.6f);
        Engine.Run(1.1f);
        Assert.Equal(x, b.transform.position.x);
        Assert.True(b.soulEnd.activeSelf && b.boss.animation.IsPlaying("magicFire"));
        Assert.Equal(1, Count("soul"));
        Assert.Contains(AudioSource.Played, p => p.clip.name == "MAGIC" && p.volume == 0.7f);

        // A stun ends the cast, stops the soul effect, and emits repel smoke while pushing the
        // boss 0.35 to the right over a second.
        b.StopAction();
        Assert.False(b.soulEnd.activeSelf);
        Assert.True(b.repelSmoke.emit);
        Engine.Run(1f);
        Assert.Equal(x + 0.35f, b.transform.position.x, 2);
        Assert.False(BossAI3d.isArrived);
        Assert.False(b.repelSmoke.emit);
        Assert.Equal(1, Count("dizzy"));
        b.StopAction();                          // stuns do not stack
        // After the stun, the boss roars; no immune marker appears until it is hit.
        Engine.Run(2.1f);
        Assert.Equal(0, Count("immune"));
        Assert.Equal("ROAR", Played()[^1]);
        Assert.True(b.boss.animation.IsPlaying("roar"));
        b.StopAction();                          // immune while roaring, one marker at a time
        b.StopAction();
        Assert.Equal(1, Count("immune"));
        Engine.Run(1.2f);
        Assert.True(b.transform.position.x < x + 0.34f);
    }

    [Fact]
    public void BossLandAttackHurtsOnlySoldiersInReachAndTheEarthquakeShakesTheCamera()
    {
        GameConstants.Stage = 2;
        BossAI3d b = Boss(1f);
        // Speed 0 keeps both soldiers in place: 0.8 lies within the boss's 0.6-wide box around x
        // 1, and 0.2 does not.
        SoldiersAI2d near = Soldier(0, 0.8f, 0, 0), far = Soldier(0, 0.2f, 0, 0);
        // The seed makes the first draw at most 70 and the second below 6, which is the case the
        // assert below shows as attackLand.
        Seed(() => Random.Range(0, 100) <= 70 && Random.Range(0, 10) < 6);
        Engine.Run(0.2f);
        float x = b.transform.position.x;
        Assert.True(b.boss.animation.IsPlaying("attackLand"));
        Assert.Equal(100f, near.life);
        // The hit lands between 0.2 and 0.7 s, not at the start of the clip.
        Engine.Run(0.5f);
        Assert.Equal(85f, near.life);             // 10 * (0.5 * (2 - 1) + 1)
        Assert.Equal(100f, far.life);
        // 85 of 100 life gives a bar scale of 0.85.
        Assert.Equal(0.85f, near.GetComponentInChildren<BloodBar>().transform.localScale.x, 3);
        Assert.Equal(new[] { "ATK" }, Played());

        // A first draw above 70 leads to the earthquake.
        Seed(() => Random.Range(0, 100) > 70);
        Transform cam = Camera.main.transform;
        Vector3 rest = cam.position;
        Assert.True(Engine.RunUntil(() => cam.position != rest, 0.02f, 150));
        Assert.True(b.boss.animation.IsPlaying("earthquake"));
        Assert.Equal(b.attackPoint.position, GameObject.Find("quake(Clone)").transform.position);
        Assert.Equal("FIRE_EXP", Played()[^1]);
        Engine.Run(0.5f);
        // Within half a second the camera is back at rest; the quake does no further harm to near,
        // and the boss has not moved.
        Assert.Equal(rest, cam.position);
        Assert.Equal(85f, near.life);
        Assert.Equal(x, b.transform.position.x);
    }

    [Fact]
    public void BossPicksFireRainOrASummonEveryFifteenSecondsBeforeArriving()
    {
        BossAI3d b = Boss(6f);
        // At 6 the boss is far from the line; a draw of 0 picks fire rain when the 15 s countdown
        // ends.
        Seed(() => Random.Range(0, 2) == 0);
        Engine.Run(15.1f);
        float x = b.transform.position.x;
        Assert.True(b.fireRainStart.activeSelf);
        Engine.Run(1f);
        Assert.Equal(x, b.transform.position.x);
        // The cast holds the boss still and drops four rain copies.
        Assert.Equal(4, Count("rain"));
        Assert.Equal(new[] { "MAGIC_TAIL", "FIRE_EXP" }, Played());
        b.StopAction();                          // the rain can be stunned away; too far right to be pushed
        Assert.False(b.fireRainStart.activeSelf);

        // Draws of 1 then 0 lead to a summon; its first wave spawns a second after the start
        // marker shows.
        Seed(() => Random.Range(0, 2) == 1 && Random.Range(0, 2) == 0);
        Engine.Run(18.2f);                       // the stun holds the countdown for 3 s
        Assert.True(b.callEnemyStart.activeSelf);
        Assert.Equal(0, Count("wave1"));
        Engine.Run(1f);
        Assert.Equal(1, Count("wave1"));
        b.StopAction();
        // A stun during the summon is met with an immune marker instead; once the summon is over,
        // the boss walks left again.
        Assert.Equal(1, Count("immune"));
        x = b.transform.position.x;
        Engine.Run(2.1f);
        Assert.False(b.callEnemyStart.activeSelf);
        Assert.True(b.transform.position.x < x);
    }

    [Fact]
    public void BossDeathKillsEveryEnemyAndOpensGameOverUI()
    {
        BossAI3d b = Boss(0.9f);
        // Enemies with both tags, Enemy and Dragon, are killed along with the boss.
        EnemyAI2d e1 = Enemy("Enemy", 0, 3, 0, 0), e2 = Enemy("Dragon", 1, 3, 1, 0);
        GameConstants.Stage = 4;
        GameConstants.KillEnemyNum = 7;
        Engine.Run(0.1f);
        castle.life = 30;
        b.Die();
        Assert.True(e1.IsDied() && e2.IsDied());
        Assert.Equal(new[] { "DIE" }, Played());
        Assert.True(b.boss.animation.IsPlaying("die"));
        Assert.False(b.breathSmoke.emit);
        // Die smoke starts about a second in; the level is not loaded by 3.1 s, but it is by 4.2
        // s.
        Engine.Run(1.1f);
        Assert.True(b.dieSmoke.emit);
        Engine.Run(2f);
        Assert.Empty(Application.LoadedLevels);
        Engine.Run(1.1f);
        Assert.Equal(new[] { "GameOverUI" }, Application.LoadedLevels);
        Assert.Equal(0f, Time.timeScale);
        // 30 of 120 castle life gives a ratio of 0.25; the kill number read back is 1, not the 7
        // set above.
        Assert.Equal((4, 1, 0.25f, true), (EndPageCtr.stage, EndPageCtr.killNum, EndPageCtr.castleLifeRatio, EndPageCtr.isBossStage));
    }

    [Fact]
    public void DeadCastlePausesAndLoadsEndAnimUIOnce()
    {
        Boss(0.9f);
        Engine.Step();
        // Zero castle life ends the battle with the additive end animation level, loaded once,
        // with a kill number and life ratio of 0.
        castle.life = 0;
        Engine.Run(0.1f);
        Assert.Equal(new[] { "EndAnimUI (additive)" }, Application.LoadedLevels);
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal((0, 0f), (EndPageCtr.killNum, EndPageCtr.castleLifeRatio));
    }

    [Fact]
    public void MeleeUpgradesFromLevelsAndDamageOnTheEventFrame()
    {
        GameConstants.BloodLv = 3; GameConstants.BarracktLv = 2; GameConstants.FtLv = 3; GameConstants.QbLv = 1;
        SoldiersAI2d bb = Soldier(0, 0, 0), ft = Soldier(1, 0, 2), qb = Soldier(2, 0, 4);
        EnemyAI2d e0 = Enemy("Enemy", 0, 0.35f, 0, 0, 20), e2 = Enemy("Enemy", 2, 0.35f, 0, 2, 100);
        Engine.Step();
        // FtLv 3 brings the type 1 soldier's interval to 1.4; QbLv 1 brings the type 2 soldier's
        // speed to 0.3 * 1.1 = 0.33, with an interval of 1.8.
        Assert.Equal("130 12 1.4 0.33 1.8", string.Join(" ", Math.Round(bb.life, 3), Math.Round(bb.damage, 3), Math.Round(ft.AttackInterval, 3), Math.Round(qb.MoveSpeed, 3), Math.Round(qb.AttackInterval, 3)));
        tk2dAnimatedSprite sp = bb.GetComponent<tk2dAnimatedSprite>();
        Assert.True(Engine.RunUntil(() => sp.anim.clips[sp.clipId].name == "attack"));
        Assert.Equal(20f, e0.life);
        Engine.Run(0.3f);
        // 20 - 12 = 8, once the event frame has run.
        Assert.Equal(8f, e0.life, 3);
        Assert.Equal(100 - 15.6f, e2.life, 3);   // axeman's bonus on aiType 2: 12 * 1.3
        Assert.Single(Played(), n => n.StartsWith("SOD_ATK"));
        Engine.Run(2.6f);                        // the next swing comes 2 s after the clip
        // The second swing takes e0's remaining 8 life, and the soldier then walks on.
        Assert.True(e0.IsDied());
        float x = bb.transform.position.x;
        Engine.Run(0.5f);
        Assert.True(bb.transform.position.x > x);
    }

    [Fact]
    public void MeleeStopsAtItsLineQueuesBehindAComradeAndOnDeathBlinksOutAndReleasesIt()
    {
        Line("BBStopLine", 1f);
        Line("FTStopLine", 2f);
        SoldiersAI2d a = Soldier(0, 0.6f, 0), b = Soldier(0, 0.2f, 0), c = Soldier(1, -0.2f, 0);
        Engine.Run(7f);
        Assert.True(a.isArrived && a.isCollideWithLine);
        Assert.True(b.isArrived && !b.isCollideWithLine);
        // b queues 0.3 behind a, the width of their boxes, and counts as arrived without touching
        // a line.
        Assert.InRange(a.transform.position.x - b.transform.position.x, 0.29f, 0.31f);
        // The type 1 soldier passes the BB line and stops at its own line at 2.
        Assert.True(c.isCollideWithLine && c.transform.position.x > 1.8f);

        a.BeInjured(1000);
        Assert.Equal(0f, a.GetComponentInChildren<BloodBar>().transform.localScale.x);
        Engine.Run(0.04f);
        // Death comes a frame later, with its die sound, and releases the soldier queued behind.
        Assert.True(a.IsDied() && Played()[^1] == "SOD_DIE1");
        Assert.False(b.isArrived);
        tk2dAnimatedSprite sp = a.GetComponent<tk2dAnimatedSprite>();
        bool blinked = false;
        // Unity's == reports a destroyed object as null, so this waits for the removal while
        // watching for a fully transparent frame.
        Assert.True(Engine.RunUntil(() => { blinked |= sp.color.a == 0; return a == null; }));
        Assert.True(blinked);
        Assert.InRange(Time.time, 8.9f, 9.5f);   // die clip 0.4 s, 1 s still, then 4 blinks
        // Once released, b walks on to the BB line.
        Assert.True(b.isCollideWithLine);
    }

    [Fact]
    public void ArcherRangeGrowsWithGjLvAndItsLandArrowHurtsTheEnemy()
    {
        GameConstants.GjLv = 2;
        SoldiersAI2d s = Soldier(3, 0, 0, 0);
        EnemyAI2d e = Enemy("Enemy", 0, 1f, 0, 0);
        Engine.Step();
        // GjLv 2 widens the 1.5 range box by a fifth, to 1.8.
        Assert.Equal(1.8f, s.GetComponent<BoxCollider>().size.x, 3);
        Assert.Equal(1.6f, s.AttackInterval, 3);
        Engine.Run(0.3f);
        ArrowMan_Arrow a = (ArrowMan_Arrow)Object.FindObjectOfType(typeof(ArrowMan_Arrow));
        Assert.False(a.isAttackSky);
        // A land shot: angle 0, carrying the base damage of 10.
        Assert.Equal((0f, 10f), (a.transform.eulerAngles.z, a.damage));
        Engine.Run(0.5f);
        Assert.Equal(40f, e.life);
        // 50 - 10 = 40; the arrow is gone once it has hit.
        Assert.True(a == null);
        Assert.Equal(new[] { "ARROW" }, Played());
    }

    [Fact]
    public void ArcherShootsNothingAtATargetLostMidShotAndStaysDeadWhileHoldingOne()
    {
        SoldiersAI2d s = Soldier(3, 0, 0, 0);
        EnemyAI2d e = Enemy("Enemy", 0, 0.6f, 0, 0);
        tk2dAnimatedSprite sp = s.GetComponent<tk2dAnimatedSprite>();
        Assert.True(Engine.RunUntil(() => sp.anim.clips[sp.clipId].name == "AttackLand"));
        e.transform.position = new Vector3(3, 0, 0);
        Engine.Step(0.25f);   // it leaves the range in the frame that reaches the event
        Engine.Run(0.3f);
        Assert.Empty(Engine.Errors);
        // No arrow is made for a target that has already left.
        Assert.Null(Object.FindObjectOfType(typeof(ArrowMan_Arrow)));
        Enemy("Enemy", 0, 0.6f, 0, 0);
        Engine.Run(0.1f);
        // Killed while aiming at a new enemy, the archer plays only its die sound and never
        // shoots.
        s.BeInjured(1000);
        Assert.True(Engine.RunUntil(() => s == null, 0.02f, 200));
        Assert.Equal(new[] { "SOD_DIE2" }, Played());
    }

    [Fact]
    public void ArcherShootsDragonsBelow80RightAbove100LeftAndNotStraightUp()
    {
        SoldiersAI2d right = Soldier(3, 0, 0, 0), left = Soldier(3, 0, 2, 0);
        Soldier(3, 0, 4, 0);
        Soldier(3, 0, 6, 0);
        EnemyAI2d dR = Enemy("Dragon", 0, 0.5f, 0.5f, 0, 50, 0.4f), dL = Enemy("Dragon", 0, -0.5f, 0.55f, 2, 50, 0.4f);
        EnemyAI2d dUp = Enemy("Dragon", 0, 0, 0.6f, 4, 50, 0.4f), dUp2 = Enemy("Dragon", 0, 0, 0.6f, 6, 50, 0.4f);
        EnemyAI2d land = Enemy("Enemy", 0, 0.6f, 0, 6);
        // Arrows keep their archer's z, so each archer's last shot is recorded by depth: its angle
        // and sky flag.
        Dictionary<float, (float, bool)> shots = new Dictionary<float, (float, bool)>();
        for (int i = 0; i < 60; i++)
        {
            Engine.Step();
            foreach (ArrowMan_Arrow a in Object.FindObjectsOfType(typeof(ArrowMan_Arrow)))
                shots[a.transform.position.z] = (Mathf.Round(a.transform.eulerAngles.z), a.isAttackSky);
        }
        // The dragon sits at (0.5, 0.5) from the archer: 45 degrees.
        Assert.Equal((45f, true), shots[0]);
        Assert.Equal((132f, true), shots[2]);     // turned left first: mirrored
        Assert.Equal((0f, false), shots[6]);      // straight up: the land target instead
        // The left dragon at (-0.5, 0.55) is about 132 degrees. Straight up is 90, between 80 and
        // 100, so the z 4 archer never shoots.
        Assert.False(shots.ContainsKey(4));
        // Each shot costs 10 life; both straight-up dragons are untouched.
        Assert.Equal(new[] { 40f, 40f, 50f, 50f, 40f }, new[] { dR.life, dL.life, dUp.life, dUp2.life, land.life });
        Assert.Equal((1f, -1f), (right.GetComponent<tk2dAnimatedSprite>().scale.x, left.GetComponent<tk2dAnimatedSprite>().scale.x));
    }
}
