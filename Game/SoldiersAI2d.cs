/*
 * Drives one allied soldier in a 2D lane battle. Each unit walks toward world +x, stops at its own
 * type's stop-line trigger or behind a living comrade of the same type in the same lane, and
 * fights enemies that enter its trigger. Awake maps aiType to a unit type, Start scales stats by
 * global upgrade levels, and each Update runs a state step, an animation step and a movement step,
 * using either the melee or the archer logic. An archer has a child body object (type 4) that
 * handles lane queuing and passes damage and death queries up to the archer. Damage and shooting
 * happen in tk2d animation event callbacks; death plays a clip, waits one second, then blinks the
 * sprite and destroys the object.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SoldiersAI2d : MonoBehaviour {
    /// <summary>
    /// Values 0 to 4 select the unit type in Awake; 3 is the archer and 4 its child body.
    /// </summary>
    public int aiType;
    /// <summary>
    /// Scaled once in CalParams and lowered by BeInjured; death is not triggered there but by the
    /// per-frame state step once life is zero or less.
    /// </summary>
    public float life;
    public float lifeFactor;
    public float damage;
    public float dmgFactor;
    public float MoveSpeed;
    public float AttackInterval = 2f;
    public GameObject ArrowMan_ArrowPrefab;
    /// <summary>
    /// Set when the unit stops at its stop line or behind a same-type comrade. While true, the
    /// movement step does not translate, and StopAttack and the turn logic pick IDLE instead of
    /// WALK.
    /// </summary>
    public bool isArrived;
    /// <summary>
    /// Speed actually used for movement; zero while attacking or dead, restored to MoveSpeed on
    /// resuming.
    /// </summary>
    private float currtMoveSpeed;
    /// <summary>
    /// Seconds since the last attack or shot started; it starts at AttackInterval, so the first hit
    /// on contact needs no wait.
    /// </summary>
    private float attackTimer;
    private GameObject targetEnemy;
    private EnemyAI2d targetEnemyAI;
    private tk2dAnimatedSprite anim;
    /// <summary>
    /// Parent archer, set only for the body type; the body writes its queue state into this object.
    /// </summary>
    private SoldiersAI2d arrowManAI;
    private float attackRange;
    private BoxCollider boxCollider;
    /// <summary>
    /// Damage used by the FUTOU type against enemies whose aiType is 2.
    /// </summary>
    private float ftBonusDmg;

    private BloodBar bloodBar;
    /// <summary>
    /// Life after scaling; it is the denominator of the blood bar ratio.
    /// </summary>
    private float totalLife;
    private MusicManager musicManager;
    
    private SoldiersState state;
    private SoldiersType type;

    private enum SoldiersState
    {
        IDLE, WALK, ATTACK, DIED
    }
    
    /// <summary>
    /// Each numeric value is one more than the aiType that selects it.
    /// </summary>
    private enum SoldiersType
    {
        BUBING=1, FUTOU=2, QIBING=3, GONGJIAN=4, GONGJIAN_BODY=5
    }

    /// <summary>
    /// Post-death blink state: current alpha, time since the last toggle, and how many times the
    /// sprite has turned opaque again.
    /// </summary>
    private bool isDoFadeOut = false;
    private float fadeAlpha;
    private float fadeTimer;
    private float fadeBlinkCount;

    /// <summary>
    /// True only when a stop line, not a comrade, halted the unit; such a unit is never released by
    /// a comrade leaving or dying.
    /// </summary>
    public bool isCollideWithLine;

    private static string TAG_SOLDIERS = "Soldiers";
    private static string TAG_ENEMY = "Enemy";
    private static string TAG_DRAGON = "Dragon";
    private static string TAG_BB_STOP = "BBStopLine";
    private static string TAG_GJ_STOP = "GJStopLine";
    private static string TAG_FT_STOP = "FTStopLine";
    private static string TAG_QB_STOP = "QBStopLine";
    
    
    
    #region //Arrow Man Special
    private GameObject targetDragon;
    private GameObject targetLand;
    private bool isAttackSky;
    private bool isShooting;
    private int lastRecalculation = -1;
    /// <summary>
    /// Euler angles given to each arrow; only z is set, to the current aim angle.
    /// </summary>
    private Vector3 arrowDir = Vector3.zero;
    private Vector3 arrowPos = Vector3.zero;

    /// <summary>
    /// Aim thresholds in degrees: at or below AttackAngle the archer shoots sky targets facing
    /// right, at or above TurnAngle it turns left, and between them the dragon is treated as out of
    /// reach.
    /// </summary>
    private static float AttackAngle = 80f;
    private static float TurnAngle = 100f;
    /// <summary>
    /// Limits a dead unit to releasing one comrade.
    /// </summary>
    private bool canReleaseComrade = true;
    /// <summary>
    /// False from the start of a turn clip until TurnCompleteDelegate; shooting and the switch to
    /// walk or idle wait for it.
    /// </summary>
    private bool isTurnEnd = true;
    private static int Dir_Right = 0;
    private static int Dir_Left = 1;
    private int dir = Dir_Right;
    /// <summary>
    /// Aim angle in degrees from calculateAngle, measured counterclockwise from the +x axis.
    /// </summary>
    private float angle;
    private Vector3 attackDir = Vector3.zero;
    /// <summary>
    /// AI components matching targetDragon and targetLand; they are used to drop those targets once
    /// they die.
    /// </summary>
    private EnemyAI2d skyTargetAI;
    private EnemyAI2d landTargetAI;
    
    /// <summary>
    /// Offsets from the archer's position where arrows spawn; land shots always use the
    /// right-facing offset because land attacks are only made facing right.
    /// </summary>
    private Vector3 ArrowSkyLeft = new Vector3(-0.05f, 0.18f, 0f);
    private Vector3 ArrowSkyRight = new Vector3(0.05f, 0.18f, 0f);
    private Vector3 ArrowLandRight = new Vector3(0.07f, 0.11f, 0);
    #endregion

    /// <summary>
    /// Sets type before Start so CalParams can branch on it. The archer keeps its BoxCollider for
    /// range scaling, the body looks up the archer on its parent, and every unit starts in WALK.
    /// </summary>
    void Awake () {
        if (aiType == 0) {
            type = SoldiersType.BUBING;
        } else if (aiType == 1) {
            type = SoldiersType.FUTOU;
        } else if (aiType == 2) {
            type = SoldiersType.QIBING;
        } else if (aiType == 3) {
            type = SoldiersType.GONGJIAN;
            boxCollider = GetComponent<BoxCollider>();
        } else if (aiType == 4) {
            type = SoldiersType.GONGJIAN_BODY;
            arrowManAI = this.transform.parent.gameObject.GetComponent<SoldiersAI2d>();
        }

        anim = GetComponent<tk2dAnimatedSprite>();
        bloodBar = transform.GetComponentInChildren<BloodBar>();
        state = SoldiersState.WALK;
    }

    void Start () {
        // Needs an object tagged MM that carries a MusicManager.
        musicManager = GameObject.FindGameObjectWithTag("MM").GetComponent<MusicManager>();
        CalParams();
    }

    /// <summary>
    /// Scales stats once per unit; calling it again would compound them. Example: life 100,
    /// lifeFactor 0.1 and BloodLv 2 give 100 × 1.2 = 120. For the three upgradable types
    /// AttackInterval loses 10% of its base per level, so 2 at level 3 becomes 1.4.
    /// </summary>
    void CalParams() {
        life = life * (lifeFactor * GameConstants.BloodLv + 1);
        damage = damage * (dmgFactor * GameConstants.BarracktLv + 1);
        if (type == SoldiersType.GONGJIAN) {
            // Widens the archer's trigger, which is its range: 1.5 plus 0.15 per level, so level 2
            // gives 1.8.
            boxCollider.size = new Vector3(1.5f+0.15f*GameConstants.GjLv, boxCollider.size.y, boxCollider.size.z);
            AttackInterval *= (1f - 0.1f * GameConstants.GjLv);
        } else if (type == SoldiersType.FUTOU) {
            // The bonus builds on the already upgraded damage: 20 at FtLv 2 gives 24.
            ftBonusDmg = damage * (0.1f * GameConstants.FtLv + 1);
            AttackInterval *= (1f - 0.1f * GameConstants.FtLv);
        } else if (type == SoldiersType.QIBING) {
            MoveSpeed += 0.03f * GameConstants.QbLv;
            AttackInterval *= (1f - 0.1f * GameConstants.QbLv);
        }

        // Set last so they hold the scaled values.
        totalLife = life;
        currtMoveSpeed = MoveSpeed;
        attackTimer = AttackInterval;
    }
    
    /// <summary>
    /// The body type does nothing per frame; its work is done in trigger callbacks. A dead unit
    /// still runs the state and animation steps before the fade step.
    /// </summary>
    void Update () {
        if (type == SoldiersType.GONGJIAN_BODY) {
            return;
        }

        if (type != SoldiersType.GONGJIAN) {
            UpdateStateMelee();
            UpdateAnimationMelee();
            UpdateMovementMelee();
        } else {
            UpdateStateArrow();
            UpdateAnimationArrow();
            UpdateMovementArrow();
        }

        if (isDoFadeOut) {
            DoFadeOut();
        }
    }

    /// <summary>
    /// Dead units ignore new contacts. For the body, the same-type stop line or a live same-type
    /// comrade ahead (same z, larger x) halts the parent archer. Only the stop line sets
    /// isCollideWithLine, so a comrade stop can later be undone.
    /// </summary>
    void OnTriggerEnter (Collider other) {
        if (state == SoldiersState.DIED) {
            return;
        }

        if (type == SoldiersType.GONGJIAN_BODY) {
            if (!isArrived) {
                if (other.gameObject.CompareTag(TAG_GJ_STOP)) {
                    arrowManAI.state = SoldiersState.IDLE;
                    arrowManAI.isArrived = true;

                    isArrived = true;
                    isCollideWithLine = true;
                } else if (other.gameObject.CompareTag(TAG_SOLDIERS)) {
                    if ((other.gameObject.transform.position.z == this.transform.position.z)
                            && (other.gameObject.transform.position.x > this.gameObject.transform.position.x)) {
                        SoldiersAI2d comrade = other.gameObject.GetComponent<SoldiersAI2d>();
                        if (!comrade.IsDied() && comrade.type == type) {
                            arrowManAI.state = SoldiersState.IDLE;
                            arrowManAI.isArrived = true;

                            isArrived = true;
                        }
                    }
                }
            }
        } else if (type != SoldiersType.GONGJIAN) {
            OnTriggerEnterMelee(other);
        } else {
            OnTriggerEnterArrow (other);
        }
    }

    void OnTriggerStay (Collider other) {
        if (lastRecalculation == Time.frameCount) {
            return;
        }

        if (type == SoldiersType.GONGJIAN_BODY) {
            // This check runs even after death, and OnTriggerStay has no DIED guard for that
            // reason. A dead unit releases one same-type, same-lane comrade queued behind it, as
            // long as that comrade was not stopped by a stop line. canReleaseComrade makes the
            // release happen only once.
            if (IsDied() && canReleaseComrade && other.gameObject.CompareTag(TAG_SOLDIERS)) {
                if (other.gameObject.transform.position.z == this.transform.position.z) {
                    SoldiersAI2d comrade = other.gameObject.GetComponent<SoldiersAI2d>();
                    if (comrade.type == type && !comrade.isCollideWithLine
                            && comrade.transform.position.x < this.gameObject.transform.position.x) {
                        comrade.arrowManAI.isArrived = false;
                        if (comrade.arrowManAI.state == SoldiersState.IDLE) {
                            comrade.arrowManAI.state = SoldiersState.WALK;
                        }
                        comrade.isArrived = false;
                        canReleaseComrade = false;
                    }
                }
            }
        } else if (type != SoldiersType.GONGJIAN) {
            OnTriggerStayMelee(other);
        } else {
            OnTriggerStayArrow(other);
        }
    }

    /// <summary>
    /// Dead units ignore exits.
    /// </summary>
    void OnTriggerExit (Collider other) {
        if (state == SoldiersState.DIED) {
            return;
        }

        if (type == SoldiersType.GONGJIAN_BODY) {
            // The body lets the archer walk again when a same-type unit in its lane leaves, unless
            // a stop line halted it; unlike entry, no x test is made here.
            if (isArrived && !isCollideWithLine && other.gameObject.CompareTag(TAG_SOLDIERS)) {
                if ((other.gameObject.transform.position.z == this.transform.position.z)
                        && other.gameObject.GetComponent<SoldiersAI2d>().type == type) {
                    isArrived = false;
                    arrowManAI.state = SoldiersState.WALK;
                    arrowManAI.isArrived = false;
                }
            }
        } else if (type != SoldiersType.GONGJIAN) {
            OnTriggerExitMelee(other);
        } else {
            OnTriggerExitArrow (other);
        }
    }

    /// <summary>
    /// Called on tk2d event frames of the attack clip. Damage is applied only if a target is still
    /// held and the unit is still in ATTACK.
    /// </summary>
    void AttackEventDelegate (tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int frameNum) {
        if (targetEnemyAI != null && state == SoldiersState.ATTACK) {
            if (type == SoldiersType.FUTOU && targetEnemyAI.aiType == 2) {
                targetEnemyAI.BeInjured(ftBonusDmg);   
            } else {
                targetEnemyAI.BeInjured(damage);
            }

            if (type != SoldiersType.FUTOU) {
                // Integer Random.Range returns 0 to 4, so ATK1 plays on 3 or 4 (two in five) and
                // ATK2 otherwise; FUTOU plays neither.
                if (Random.Range(0, 5) > 2) {
                    musicManager.PlaySound(MusicManager.GAME_SOD_ATK1, 1f);
                } else {
                    musicManager.PlaySound(MusicManager.GAME_SOD_ATK2, 1f);
                }
            }
        }
    }

    void TurnEventDelegate (tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int frameNum) {

    }

    /// <summary>
    /// Reads targetDragon or targetLand; when that target has gone before the event frame fires,
    /// no arrow is shot. The arrow takes the target's Z so it travels in the target's lane.
    /// </summary>
    void ShootEventDelegate (tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int frameNum) {
        if ((isAttackSky ? targetDragon : targetLand) == null) {
            return;
        }
        arrowPos = Vector3.zero;
        // Copies the angle from UpdateAttack into the arrow's z rotation.
        arrowDir.z = angle;
        musicManager.PlaySound(MusicManager.GAME_SOD_ARROW, 1f);

        GameObject arrow = Instantiate (ArrowMan_ArrowPrefab) as GameObject;
        arrow.transform.eulerAngles = arrowDir;
        ArrowMan_Arrow arrowScript = arrow.GetComponent<ArrowMan_Arrow>();
        // Damage and the sky flag are copied onto the arrow's script.
        arrowScript.damage = damage;
        arrowScript.isAttackSky = isAttackSky;

        if (isAttackSky) {
            if (dir == Dir_Left) {
                arrowPos = transform.position + ArrowSkyLeft;
            } else {
                arrowPos = transform.position + ArrowSkyRight;
            }

            arrowPos.z = targetDragon.transform.position.z; 
            arrow.transform.position = arrowPos;
        } else {
            arrowPos = transform.position + ArrowLandRight;
            arrowPos.z = targetLand.transform.position.z;
            arrow.transform.position = arrowPos;
        }
    }

    /// <summary>
    /// Runs when a turn clip ends. With no targets left, the archer first turns back right, and
    /// only once it faces right does it walk or idle; if a target exists, the next UpdateAttack
    /// handles it.
    /// </summary>
    void TurnCompleteDelegate (tk2dAnimatedSprite sprite, int clipId) {
        isTurnEnd = true;
        if (targetDragon == null && targetLand == null) {
            if (dir == Dir_Left) {
                Turn (Dir_Right);
            } else if (!isArrived) {
                state = SoldiersState.WALK;
                currtMoveSpeed = MoveSpeed;
            } else {
                state = SoldiersState.IDLE;
            }
        }
    }

    void ShootCompleteDelegate (tk2dAnimatedSprite sprite, int clipId) {

    }

    /// <summary>
    /// Ends the attack after the clip if the target is gone or dead; otherwise the unit stays in
    /// ATTACK, and the animation step replays the clip when the timer allows.
    /// </summary>
    void AttackCompleteDelegate (tk2dAnimatedSprite sprite, int clipId) {
        if (targetEnemyAI == null || targetEnemyAI.IsDied()) {
            StopAttack();
        }
    }

    /// <summary>
    /// One second after the die clip ends, DoFadeOut starts running each frame.
    /// </summary>
    void DieCompleteDelegate(tk2dAnimatedSprite sprite, int clipId) {
        StartCoroutine(callFadeOut());
    }

    IEnumerator callFadeOut() {
        yield return new WaitForSeconds(1f);
        isDoFadeOut = true;
    }
    
    /// <summary>
    /// fadeAlpha starts at 0, so the sprite vanishes at once, then toggles roughly every 0.08 s.
    /// Each return to opaque counts one blink, and the fourth one destroys the object, after seven
    /// toggles.
    /// </summary>
    void DoFadeOut () {
        if (fadeTimer >= 0.08f) {
            fadeTimer = 0f;

            if (fadeAlpha == 0f) {
                fadeAlpha = 1f;
                fadeBlinkCount++;
            } else {
                fadeAlpha = 0f;
            }
        } else {
            fadeTimer += Time.deltaTime;
        }

        anim.color = new Color(anim.color.r, anim.color.g, anim.color.b, fadeAlpha);

        if (fadeBlinkCount >= 4) {
            Destroy(this.gameObject);
        }
    }
    
    /// <summary>
    /// The body forwards hits to its archer, so both share one life pool. Life may go below zero;
    /// the blood bar gets life over totalLife, for example 30 of 120 shows 0.25.
    /// </summary>
    public void BeInjured (float damage) {
        if (type == SoldiersType.GONGJIAN_BODY) {
            arrowManAI.BeInjured(damage);
        } else {
            life -= damage;
            bloodBar.Show(life/totalLife);
        }
    }

    public bool IsDied () {
        // The body reports its archer's state; this is how a dead archer's body knows to release a
        // queued comrade.
        if (type == SoldiersType.GONGJIAN_BODY) {
            return arrowManAI.IsDied();
        }

        return state == SoldiersState.DIED;
    }
    
    /// <summary>
    /// The state steps call this every frame while life is at or below zero; the guard keeps the
    /// clip and sound from restarting.
    /// </summary>
    void Die () {
        if (state != SoldiersState.DIED) {     
            state = SoldiersState.DIED;
            currtMoveSpeed = 0f;

            anim.Play("die");             
            anim.animationCompleteDelegate = DieCompleteDelegate;

            if (type == SoldiersType.BUBING) {
                musicManager.PlaySound(MusicManager.GAME_SOD_DIE1, 1f);
            } else if (type == SoldiersType.GONGJIAN) {
                musicManager.PlaySound(MusicManager.GAME_SOD_DIE2, 1f);
            } else if (type == SoldiersType.FUTOU) {
                musicManager.PlaySound(MusicManager.GAME_SOD_DIE3, 1f);
            } else if (type == SoldiersType.QIBING) {
                musicManager.PlaySound(MusicManager.GAME_SOD_DIE4, 1f);
            }
        }
    }

    /// <summary>
    /// Drops the melee target and resumes: WALK if the unit has not stopped, IDLE otherwise.
    /// </summary>
    void StopAttack () {
        currtMoveSpeed = MoveSpeed;

        targetEnemy = null;
        targetEnemyAI = null;
 
        if (!isArrived) {
            state = SoldiersState.WALK;
        } else {
            state = SoldiersState.IDLE;
        }
    }

    void calculateDamage (EnemyAI2d targetEnemyAI) {
        float temp = damage;
        if (targetEnemyAI.aiType == 0 ) {
            return;
        } else if (targetEnemyAI.aiType == 1 ) {
            return;
        }
        
        if (type == SoldiersType.FUTOU) {
        }
    }

    #region //Melee Soldiers
    /// <summary>
    /// The timer grows while idle or walking, so a unit that waited long enough attacks on the
    /// first frame of contact.
    /// </summary>
    void UpdateStateMelee () {
        if (life <= 0) {
            Die();
        } else if (state == SoldiersState.IDLE || state == SoldiersState.WALK) {
            attackTimer += Time.deltaTime;   
        }
    }

    /// <summary>
    /// Each branch plays a clip only if it is not already current, so clips are not restarted every
    /// frame. In ATTACK the branch runs only while the attack clip is not playing, so the interval
    /// is counted from the clip's end, with idle shown while waiting.
    /// </summary>
    void UpdateAnimationMelee () {
        if (state == SoldiersState.IDLE && anim.anim.clips[anim.clipId].name != "idle") {
            anim.Play("idle");
            anim.animationCompleteDelegate = null;
        } else if (state == SoldiersState.WALK && anim.anim.clips[anim.clipId].name != "walk") {
            anim.Play("walk");
            anim.animationCompleteDelegate = null;
        } else if (state == SoldiersState.ATTACK && (anim.anim.clips[anim.clipId].name != "attack" || !anim.isPlaying())) {
            if (attackTimer >= AttackInterval) {
                attackTimer = 0;
                anim.Play("attack");
                anim.animationCompleteDelegate = AttackCompleteDelegate;
                // This delegate stays set after switching to idle; the damage callback checks
                // state and target instead.
                anim.animationEventDelegate = AttackEventDelegate;
            } else if (anim.anim.clips[anim.clipId].name != "idle") {
                anim.Play("idle");
                anim.animationCompleteDelegate = null;
            }
           
            attackTimer += Time.deltaTime;
        }
    }

    void UpdateMovementMelee () {
        if (!isArrived) {
            // Moves along world +x at currtMoveSpeed units per second; an attacking unit still
            // passes the test but moves by zero.
            transform.Translate(Vector3.right*currtMoveSpeed*Time.deltaTime, Space.World);
        }
    }
    
    /// <summary>
    /// A dead enemy is ignored and targetEnemy stays empty, so the stay callback can try another
    /// enemy.
    /// </summary>
    void AttackMelee (GameObject target) { 
        targetEnemyAI = target.gameObject.GetComponent<EnemyAI2d>();
        if (targetEnemyAI.IsDied()) {
            targetEnemyAI = null;
        } else {
            currtMoveSpeed = 0;
            state = SoldiersState.ATTACK;
            targetEnemy = target;
        }
    }

    void OnTriggerEnterMelee (Collider other) {
        // Engages a live enemy only while no target is held.
        if (other.gameObject.CompareTag(TAG_ENEMY) && targetEnemy == null) {
            AttackMelee (other.gameObject);
        }

        if (!isArrived) {
            // Then, if not yet stopped, the unit stops at its own type's stop line, or behind a
            // live same-type unit ahead in the same lane (same z, larger x).
            if ((type == SoldiersType.BUBING && other.gameObject.CompareTag(TAG_BB_STOP))
                || type == SoldiersType.FUTOU && other.gameObject.CompareTag(TAG_FT_STOP)
                || type == SoldiersType.QIBING && other.gameObject.CompareTag(TAG_QB_STOP)) {
                isArrived = true;
                isCollideWithLine = true;
                state = SoldiersState.IDLE;
            } else if (other.gameObject.CompareTag(TAG_SOLDIERS)) {
                if (other.gameObject.transform.position.z == this.transform.position.z
                        && other.gameObject.transform.position.x > this.gameObject.transform.position.x) {
                    SoldiersAI2d comrade = other.gameObject.GetComponent<SoldiersAI2d>();
                    if (!comrade.IsDied() && comrade.type == type) {
                        state = SoldiersState.IDLE;
                        isArrived = true;
                    }
                }
            }
        }
    }

    void OnTriggerStayMelee (Collider other) {
        // Retries engagement each frame with enemies already overlapping; this is how a unit picks
        // its next target after StopAttack.
        if (state != SoldiersState.DIED && other.gameObject.CompareTag(TAG_ENEMY) && targetEnemy == null) {
            AttackMelee (other.gameObject);
        }

        // Melee form of the dead-unit release: a dead unit frees one same-type comrade behind it
        // in its lane that no stop line halted.
        if (state == SoldiersState.DIED && canReleaseComrade && other.gameObject.CompareTag(TAG_SOLDIERS)) {
            if (other.gameObject.transform.position.z == this.transform.position.z) {
                SoldiersAI2d comrade = other.gameObject.GetComponent<SoldiersAI2d>();
                if (comrade.type == type && !comrade.isCollideWithLine
                        && comrade.transform.position.x < this.gameObject.transform.position.x) {
                    comrade.isArrived = false;
                    if (comrade.state == SoldiersState.IDLE) {
                        comrade.state = SoldiersState.WALK;
                    }
                    canReleaseComrade = false;
                }
            }
        }
    }

    void OnTriggerExitMelee (Collider other) {
        // Stops when the held target leaves. If the held target has aiType 4, any enemy leaving
        // also ends the attack.
        if (other.gameObject.CompareTag(TAG_ENEMY)) {
            if (targetEnemy != null && targetEnemy.GetInstanceID() == other.gameObject.GetInstanceID()) {
                StopAttack();
            } 
            if (targetEnemy != null && targetEnemyAI != null && targetEnemyAI.aiType == 4) {
                StopAttack();
            }
        }
        // Walks on when a same-type unit in the same lane leaves, unless a stop line halted this
        // unit.
        if (isArrived && !isCollideWithLine && other.gameObject.CompareTag(TAG_SOLDIERS)) {
            if ((other.gameObject.transform.position.z == this.transform.position.z)
                    && other.gameObject.GetComponent<SoldiersAI2d>().type == type) {
                isArrived = false;
                state = SoldiersState.WALK;
            }
        }
    }
    #endregion

    #region //Arrow Man
    void UpdateStateArrow () {
        // Returns right after Die, so a dead archer neither aims nor turns.
        if (life <= 0) {
            Die();
            return;
        } else if (state == SoldiersState.IDLE || state == SoldiersState.WALK) {
            attackTimer += Time.deltaTime;   
        }

        // skyTargetAI is rewritten by IsSkyTargetDied for each live candidate, and landTargetAI by
        // IsLandTargetDied on every candidate check.
        if (targetDragon != null && skyTargetAI.IsDied()) {
            targetDragon = null;
        }
        if (targetLand != null && landTargetAI.IsDied()) {
            targetLand = null;
        }

        // No targets: turn back to face right first, then walk or idle after the turn clip ends.
        if (targetDragon == null && targetLand == null) {
            if (dir == Dir_Left) {
                Turn (Dir_Right);
            } else if (isTurnEnd) {
                if (!isArrived) {
                    state = SoldiersState.WALK;
                    currtMoveSpeed = MoveSpeed;
                } else {
                    state = SoldiersState.IDLE;
                }
            }
        } else {
            // Any target puts the archer in ATTACK and stops it before aiming and shooting.
            state = SoldiersState.ATTACK;
            currtMoveSpeed = 0;
            UpdateAttack ();
        }

        // UpdateAttack has just cleared isAttackSky if the only target is a dragon that is almost
        // overhead; the archer then walks or idles while still tracking that dragon.
        if (targetDragon != null && targetLand == null && !isAttackSky) {
            if (dir == Dir_Left) {
                Turn (Dir_Right);
            } else if (isTurnEnd) {
                if (!isArrived) {
                    state = SoldiersState.WALK;
                    currtMoveSpeed = MoveSpeed;
                } else {
                    state = SoldiersState.IDLE;
                }
            }
        }
    }

    /// <summary>
    /// Chooses sky or land and the facing from the aim angle, then tries to shoot. Sky is chosen
    /// whenever the dragon's angle allows; land targets are only shot facing right.
    /// </summary>
    void UpdateAttack () {
        isAttackSky = false;
        if (targetDragon != null) {
            calculateAngle (targetDragon.transform.position);
            isAttackSky = true;

            if (angle <= AttackAngle) {
                if (dir == Dir_Left) {
                    Turn (Dir_Right);
                }
            } else if (angle >= TurnAngle) {
                if (dir == Dir_Right) {
                    Turn (Dir_Left);
                }
            } else {
                // Dragon between 80 and 100 degrees: fall back to the land target and aim at its x
                // and y.
                isAttackSky = false;
                if (targetLand != null) {
                    attackDir = Vector3.zero;
                    attackDir.x = targetLand.transform.position.x;
                    attackDir.y = targetLand.transform.position.y;
                    calculateAngle (attackDir);

                    if (dir == Dir_Left) {
                        Turn (Dir_Right);
                    }
                }
            }
        } else if (targetLand != null) {
            attackDir = Vector3.zero;
            attackDir.x = targetLand.transform.position.x;
            attackDir.y = targetLand.transform.position.y;
            calculateAngle (attackDir);

            if (dir == Dir_Left) {
                Turn (Dir_Right);
            }
        }

        DoShoot ();
    }

    void FlipX () {
        // Mirrors the sprite horizontally and resets y and z scale to 1.
        anim.scale = new Vector3 (-anim.scale.x, 1, 1);
    }
    
    /// <summary>
    /// Both directions use the TurnLeft clip: a left turn sets scale.x to 1 and a right turn sets
    /// it to -1, so the clip is mirrored for the right turn.
    /// </summary>
    void Turn (int turnDir) {
        isTurnEnd = false;
        if (turnDir == Dir_Left) {
            dir = Dir_Left;
            if (anim.scale.x == -1) {
                FlipX();
            }
            anim.Play("TurnLeft");
        } else {
            dir = Dir_Right;
            if (anim.scale.x == 1) {
                FlipX();
            }
            anim.Play("TurnLeft");
        }
        anim.animationCompleteDelegate = TurnCompleteDelegate;
    }

    /// <summary>
    /// Acts only in ATTACK, while no shot clip is playing and after any turn has ended. The sky
    /// clip is mirrored (scale.x -1) when facing left and unmirrored when facing right; the land
    /// clip is always unmirrored. spriteId is set to the new clip's first frame.
    /// </summary>
    void DoShoot () {
        if (state == SoldiersState.ATTACK && 
            (anim.anim.clips[anim.clipId].name != "AttackSkyRight" && anim.anim.clips[anim.clipId].name != "AttackLand" || !anim.isPlaying())) {
            if (isTurnEnd) {
                if (attackTimer >= AttackInterval) {
                    attackTimer = 0;
                    
                    if (isAttackSky) {
                        if (dir == Dir_Left) {
                            if (anim.scale.x == 1) {
                                FlipX();
                            }
                            anim.Play("AttackSkyRight");
                        } else {
                            if (anim.scale.x == -1) {
                                FlipX();
                            }
                            anim.Play("AttackSkyRight");
                        }
                    } else {
                        // With no land target left, the timer has already been reset but nothing
                        // plays.
                        if (targetLand == null) {
                            return;
                        }
                        if (anim.scale.x == -1) {
                            FlipX();
                        }
                        anim.Play("AttackLand");
                    }
                    
                    anim.animationEventDelegate = ShootEventDelegate;
                    anim.animationCompleteDelegate = ShootCompleteDelegate;
                    anim.spriteId = anim.anim.clips[anim.clipId].frames[0].spriteId;
                } else if (anim.anim.clips[anim.clipId].name != "idle" && anim.anim.clips[anim.clipId].name != "walk") {
                    // While waiting for the timer, idle is shown and the current facing is kept.
                    if (dir == Dir_Left) {
                        if (anim.scale.x == 1) {
                            FlipX();
                        }
                    } else if (anim.scale.x == -1) {
                        FlipX();
                    }
                    anim.Play("idle");
                    anim.animationCompleteDelegate = null;
                    anim.spriteId = anim.anim.clips[anim.clipId].frames[0].spriteId;
                }
                
                // As in the melee step, the timer does not advance while a shot clip is playing.
                attackTimer += Time.deltaTime;
            }
        }
    }

    void calculateAngle (Vector3 targetPosition) {
        // 57.29578 converts radians to degrees. Atan2 of (dx, dy) is measured from +y toward +x,
        // so 90 minus it is the counterclockwise angle from +x: a target straight right gives 0,
        // straight above gives 90, and up-left at 45 degrees gives 135.
        angle = 90f - 57.29578f * Mathf.Atan2 (targetPosition.x-transform.position.x, targetPosition.y-transform.position.y);
    }

    bool IsSkyTargetDied (GameObject target) {
        // For a dead candidate this returns true and leaves skyTargetAI on the previous target.
        EnemyAI2d enemyAI = target.gameObject.GetComponent<EnemyAI2d>();
        if (!enemyAI.IsDied()) {
            skyTargetAI = enemyAI;
        }
        return enemyAI.IsDied();
    }

    bool IsLandTargetDied (GameObject target) {
        landTargetAI = target.gameObject.GetComponent<EnemyAI2d>();
        return landTargetAI.IsDied();
    }
    
    /// <summary>
    /// Shows walk only in the cases where UpdateStateArrow lets the archer walk, so shot clips are
    /// not overwritten; the facing is kept for idle and walk.
    /// </summary>
    void UpdateAnimationArrow () {
        if (state == SoldiersState.IDLE && anim.anim.clips[anim.clipId].name != "idle") {
            if (dir == Dir_Left) {
                if (anim.scale.x == 1) {
                    FlipX();
                }
            } else if (anim.scale.x == -1) {
                FlipX();
            }
            anim.Play("idle");
            anim.animationCompleteDelegate = null;
            anim.spriteId = anim.anim.clips[anim.clipId].frames[0].spriteId;
        } else if (state == SoldiersState.WALK && anim.anim.clips[anim.clipId].name != "walk"
                    && ((targetDragon == null && targetLand == null)
                        || ((targetDragon != null) && targetLand == null && !isAttackSky))) {
            if (dir == Dir_Left) {
                if (anim.scale.x == 1) {
                    FlipX();
                }
            } else if (anim.scale.x == -1) {
                FlipX();
            }
            anim.Play("walk");
            anim.animationCompleteDelegate = null;
            anim.spriteId = anim.anim.clips[anim.clipId].frames[0].spriteId;
        }
    }
    
    void UpdateMovementArrow () {
        if (!isArrived) {
            transform.Translate(Vector3.right*currtMoveSpeed*Time.deltaTime, Space.World);
        }
    }
    
    void OnTriggerEnterArrow (Collider other) {
        if (other.gameObject.CompareTag(TAG_DRAGON)) {
            // A dragon may be replaced while the current one is out of reach (isAttackSky false).
            if (targetDragon == null || (targetDragon != null && !isAttackSky)) {
                if (!IsSkyTargetDied(other.gameObject)) {
                    targetDragon = other.gameObject;
                }
            }
        } else if (other.gameObject.CompareTag(TAG_ENEMY) && targetLand == null && !IsLandTargetDied(other.gameObject)) {
            // Reached only when the slot was empty: targetLand is tested first, so
            // IsLandTargetDied, and with it landTargetAI, changes only while no land target is
            // held.
            targetLand = other.gameObject;
        }
    }

    void OnTriggerStayArrow (Collider other) {
        // Runs the same selection as on entry, each frame, so enemies already in range are picked
        // up after a target is cleared.
        if (state == SoldiersState.DIED) {
            return;
        }
        if (other.gameObject.CompareTag(TAG_DRAGON)) {
            if (targetDragon == null || (targetDragon != null && !isAttackSky)) {
                if (!IsSkyTargetDied(other.gameObject)) {
                    targetDragon = other.gameObject;
                }
            }
        } else if (other.gameObject.CompareTag(TAG_ENEMY) && (targetLand == null) && !IsLandTargetDied(other.gameObject)) {
            targetLand = other.gameObject;
        }
    }

    void OnTriggerExitArrow (Collider other) {
        if (other.gameObject.CompareTag(TAG_DRAGON)) {
            // Clears only the target that matches the leaving object.
            if (targetDragon != null && targetDragon.GetInstanceID() == other.gameObject.GetInstanceID()) {
                targetDragon = null;
            }
        } else if (other.gameObject.CompareTag(TAG_ENEMY) && targetLand != null && targetLand.GetInstanceID() == other.gameObject.GetInstanceID()) {
            targetLand = null;
        }

        // If the held land target has aiType 4, any exit clears it.
        if (targetLand != null && landTargetAI != null && landTargetAI.aiType == 4) {
            targetLand = null;
        }
    }
    #endregion
}
