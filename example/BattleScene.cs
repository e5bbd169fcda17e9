// The boss battle, joined as the scene joins it; frames run on the engine stand-in and what happens is printed.
using System;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

public static class BattleScene
{
    /// <summary>
    /// The order follows the MusicManager constants, from GAME_BOSS_ROAR at 0 to GAME_SOD_DIE4 at
    /// 12, so the index a sound is played with becomes the name that gets printed.
    /// </summary>
    static readonly string[] Sounds = { "boss roar", "boss attack", "boss magic", "boss dies", "fire explosion",
        "magic tail", "sword", "sword 2", "arrow", "footman dies", "archer dies", "axeman dies", "rider dies" };
    /// <summary>
    /// Clips 0 to 4 loop and the rest play once. Clip 9, roar, lasts 1.5 s and the others 1 s.
    /// </summary>
    static readonly string[] BossClips = { "idle", "walk", "magicCall", "magicFire", "dizzy", "attackLand", "attackLand2", "earthquake", "die", "roar" };
    /// <summary>
    /// This maps each name to the last state printed for it, which Report uses to skip repeated
    /// states.
    /// </summary>
    static readonly Dictionary<string, string> seen = new Dictionary<string, string>();
    static List<SoldiersAI2d> soldiers;
    static List<EnemyAI2d> enemies;
    static BossAI3d boss;
    static GameObject arrow;
    /// <summary>
    /// These count the entries of AudioSource.Played and Application.LoadedLevels that have already
    /// been printed, so each entry is printed exactly once.
    /// </summary>
    static int sounds, levels;

    /// <summary>
    /// The object is created inactive so callers can add and fill components before activation. A
    /// width of 0 adds no collider, which is how the camera and music manager are built. Otherwise
    /// a trigger box of w by h by 1 is added.
    /// </summary>
    static GameObject Obj(string name, string tag, float x, float y, float w, float h)
    {
        GameObject go = new GameObject(name);
        go.SetActive(false);
        if (tag != null) go.tag = tag;
        go.transform.position = new Vector3(x, y, 0);
        if (w > 0) { BoxCollider c = go.AddComponent<BoxCollider>(); c.size = new Vector3(w, h, 1); c.isTrigger = true; }
        return go;
    }

    static GameObject Child(GameObject parent, string name)
    {
        GameObject go = new GameObject(name);
        go.transform.parent = parent.transform;
        return go;
    }

    static GameObject Prefab(string name, string tag = "Untagged")
    {
        GameObject go = Engine.NewPrefab(name);
        go.tag = tag;
        return go;
    }

    static tk2dSpriteAnimation SpriteClips()
    {
        string[] names = { "idle", "walk", "attack", "die", "TurnLeft", "AttackSkyRight", "AttackLand" };
        // There are seven clips of four frames each. Clips 0 and 1 (idle, walk) loop and the
        // others play once.
        tk2dSpriteAnimation a = new tk2dSpriteAnimation { clips = new tk2dSpriteAnimationClip[names.Length] };
        for (int i = 0; i < names.Length; i++)
        {
            a.clips[i] = new tk2dSpriteAnimationClip { name = names[i], frames = new tk2dSpriteAnimationFrame[4],
                wrapMode = i < 2 ? tk2dSpriteAnimationClip.WrapMode.Loop : tk2dSpriteAnimationClip.WrapMode.Once };
            for (int f = 0; f < 4; f++)
                a.clips[i].frames[f] = new tk2dSpriteAnimationFrame { spriteId = i * 10 + f, isEvent = f == 2 && (i == 2 || i > 4) };
        }
        return a;
    }

    static SoldiersAI2d Soldier(string name, int type, float x, float life)
    {
        bool archer = type == 3;
        // An archer's own object is untagged and gets a 1.5 by 2 trigger box. Every other type is
        // tagged Soldiers and gets a 0.3 by 0.3 box.
        GameObject go = Obj(name, archer ? null : "Soldiers", x, 0, archer ? 1.5f : 0.3f, archer ? 2f : 0.3f);
        go.AddComponent<tk2dAnimatedSprite>().anim = SpriteClips();
        SoldiersAI2d s = go.AddComponent<SoldiersAI2d>();
        s.aiType = type; s.life = life; s.lifeFactor = 0.1f; s.damage = 10; s.dmgFactor = 0.2f;
        // The arrow prefab must already exist, because it is read here when each soldier is built.
        s.MoveSpeed = 0.3f; s.ArrowMan_ArrowPrefab = arrow;
        Child(go, "blood bar").AddComponent<BloodBar>();
        if (archer)
        {
            // Only an archer gets this tagged child with a small box and aiType 4. The child is
            // activated before its parent.
            GameObject body = Obj(name + " body", "Soldiers", x, 0, 0.3f, 0.3f);
            body.AddComponent<SoldiersAI2d>().aiType = 4;
            body.transform.parent = go.transform;
            body.SetActive(true);
        }
        go.SetActive(true);
        return s;
    }

    static EnemyAI2d Enemy(string name, string tag, int type, float x, float y, float life)
    {
        GameObject go = Obj(name, tag, x, y, 0.3f, 0.3f);
        EnemyAI2d e = go.AddComponent<EnemyAI2d>();
        e.aiType = type; e.life = life;
        go.SetActive(true);
        return e;
    }

    static BossAI3d Boss(float x)
    {
        GameObject go = Obj("Boss", null, x, 0, 0.6f, 1f);
        BossAI3d b = go.AddComponent<BossAI3d>();
        b.boss = go;
        Animation an = go.AddComponent<Animation>();
        AnimationClip[] c = new AnimationClip[BossClips.Length];
        for (int i = 0; i < c.Length; i++)
        {
            // For example, i=9 gives "roar" with a length of 1.5 and WrapMode.Once, while i=2
            // gives "magicCall" with a length of 1 and Loop.
            c[i] = new AnimationClip { name = BossClips[i], length = i == 9 ? 1.5f : 1f, wrapMode = i < 5 ? WrapMode.Loop : WrapMode.Once };
            an.AddClip(c[i], BossClips[i]);
        }
        b.idleAnim = c[0]; b.walkAnim = c[1]; b.magicCallAnim = c[2]; b.magicFireAnim = c[3]; b.dizzyAnim = c[4];
        b.attackLandAnim = c[5]; b.attackLand2Anim = c[6]; b.earthquakeAnim = c[7]; b.dieAnim = c[8]; b.roaringAnim = c[9];
        b.attackPoint = Child(go, "attack point").transform; b.dizzyPoint = Child(go, "dizzy point").transform;
        b.fireRainStart = Child(go, "fire rain"); b.callEnemyStart = Child(go, "summon"); b.soulEnd = Child(go, "soul drain");
        // The three smoke emitters sit on separate children that share the same name.
        b.repelSmoke = Child(go, "smoke").AddComponent<ParticleEmitter>();
        b.breathSmoke = Child(go, "smoke").AddComponent<ParticleEmitter>();
        b.dieSmoke = Child(go, "smoke").AddComponent<ParticleEmitter>();
        b.earthquackPrefab = Prefab("earthquake"); b.soulPrefab = Prefab("soul"); b.fireRainPrefab = Prefab("fire rain");
        b.dizzyPrefab = Prefab("dizzy stars", "DizzyEffect"); b.ImmunePrefab = Prefab("immune", "Immune");
        b.bossCallWave1 = Prefab("wave 1"); b.bossCallWave2 = Prefab("wave 2"); b.bossCallWave3 = Prefab("wave 3"); b.bossCallWave4 = Prefab("wave 4");
        // Both boss light fields point to the same prefab.
        b.bossLight1 = b.bossLight2 = Prefab("boss light");
        b.damage = 40; b.dmgFactor = 0.5f;
        go.SetActive(true);
        return b;
    }

    /// <summary>Runs frames for the given seconds, printing what changed after each.</summary>
    static void Play(float seconds)
    {
        // Each Step is counted as 0.02 s, so Play(10f) runs 500 frames and Play(4.5f) runs 225.
        for (int i = 0; i < (int)Math.Round(seconds / 0.02f); i++)
        {
            Engine.Step();
            // The time is padded to six characters with two decimals, for example "  3.40s ".
            string at = string.Format("{0,6:F2}s ", Time.timeSinceLevelLoad);
            for (; sounds < AudioSource.Played.Count; sounds++)
                Console.WriteLine(at + "sound: " + AudioSource.Played[sounds].clip.name + " (volume " + AudioSource.Played[sounds].volume + ")");
            for (; levels < Application.LoadedLevels.Count; levels++)
                Console.WriteLine(at + "level asked for: " + Application.LoadedLevels[levels]);
            // Array.Find returns the first playing clip in BossClips order. When no clip plays it
            // returns null, which Report skips.
            string clip = Array.Find(BossClips, n => boss.boss.animation.IsPlaying(n));
            Report(at, "boss", clip == "walk" ? "walks from x " + boss.transform.position.x.ToString("F2") : clip);
            foreach (SoldiersAI2d s in soldiers)
                Report(at, s.name, s == null ? "gone" : s.IsDied() ? "died" : "life " + s.life.ToString("F1"));
            foreach (EnemyAI2d e in enemies)
                Report(at, e.name, e.IsDied() ? "died" : "life " + e.life.ToString("F1"));
        }
    }

    /// <summary>Prints who's state when it changed (a walk counts as one state).</summary>
    static void Report(string at, string who, string what)
    {
        string last;
        seen.TryGetValue(who, out last);
        // Nothing is printed for null, for the same state again, or for a walk that follows a
        // walk. So "walks from x 1.14" after "walks from x 1.20" stays silent.
        if (what == null || what == last || (what.StartsWith("walks") && last != null && last.StartsWith("walks"))) return;
        seen[who] = what;
        Console.WriteLine(at + who + ": " + what);
    }

    public static void Run()
    {
        Engine.Reset();
        seen.Clear();
        sounds = levels = 0;
        // A fixed seed makes every random choice, and so the printed run, the same each time.
        Random.seed = 7;
        // The statics are set here because static values would otherwise keep whatever an earlier
        // run left in them.
        BossAI3d.isArrived = false;
        GameConstants.Stage = 2; GameConstants.KillEnemyNum = 0;
        GameConstants.BloodLv = 1; GameConstants.BarracktLv = 1; GameConstants.GjLv = 2; GameConstants.FtLv = 1; GameConstants.QbLv = 1;
        Console.WriteLine("== Battle: stage 2, the boss comes from the right, the soldiers from the left");

        GameObject cam = Obj("Main Camera", "MainCamera", 0, 0, 0, 0);
        cam.AddComponent<Camera>();
        cam.AddComponent<CameraCtr>();
        // totalLife is set while the camera is still inactive, so when Castle wakes at activation
        // it copies 100 into life.
        cam.AddComponent<Castle>().totalLife = 100;
        cam.SetActive(true);
        GameObject mm = Obj("Music Manager", "MM", 0, 0, 0, 0);
        mm.AddComponent<MusicManager>().sounds = Array.ConvertAll(Sounds, n => new AudioClip { name = n });
        mm.SetActive(true);
        string[] lines = { "BBStopLine", "FTStopLine", "QBStopLine", "GJStopLine" };
        // Each stop line is tagged with its own name. Three of the lines stand near x 0.5 and
        // GJStopLine stands at -0.5.
        float[] lineX = { 0.45f, 0.5f, 0.55f, -0.5f };
        for (int i = 0; i < 4; i++) Obj(lines[i], lines[i], lineX[i], 0, 0.05f, 1f).SetActive(true);

        arrow = Engine.NewPrefab("arrow");
        // The arrow has its own small box and ArrowMan_Arrow, and is built before the soldiers
        // that copy it.
        arrow.AddComponent<BoxCollider>().size = new Vector3(0.1f, 0.1f, 1);
        arrow.AddComponent<ArrowMan_Arrow>();
        soldiers = new List<SoldiersAI2d> {
            Soldier("footman", 0, -2.4f, 40), Soldier("axeman", 1, -2.6f, 100), Soldier("rider", 2, -2.8f, 100), Soldier("archer", 3, -3f, 60) };
        enemies = new List<EnemyAI2d> {
            Enemy("goblin", "Enemy", 0, -1.2f, 0, 30), Enemy("dragon", "Dragon", 1, -1.4f, 0.7f, 20),
            Enemy("far goblin", "Enemy", 2, 3f, 0, 50) };
        boss = Boss(1.2f);

        Play(10f);
        Console.WriteLine("== The player's stun hits the boss");
        boss.StopAction();
        Play(12f);
        Console.WriteLine("== The player's last blow: the boss dies");
        boss.Die();
        Play(4.5f);
        // The values come from EndPageCtr's statics, and the ratio is shown as a percentage, so
        // 0.75 prints as "castle life 75%".
        Console.WriteLine("== Kills " + EndPageCtr.killNum + ", castle life " + EndPageCtr.castleLifeRatio * 100 + "%, " + EndPageCtr.time.ToString("F1") + " s");
    }
}
