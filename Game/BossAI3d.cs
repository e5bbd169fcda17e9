/*
 * Drives a boss that walks toward smaller x until it reaches an attack line, fights soldiers that
 * enter its trigger, casts timed magic, and ends the stage when it or the castle dies. Each frame,
 * Update runs StageUpdate, CheckSoldierList, ApplyMovement, ApplayState and ApplyAnimation in that
 * order. This means arrival is settled before the state machine runs, and the animation step plays
 * the state and attackType chosen that same frame. The enum state selects the behaviour and the
 * int attackType selects the move within it. The countdown fields only advance when their Is...End
 * or Is...CoolDown check is called, and coroutines deliver the delayed damage, effects and sounds.
 */
using UnityEngine;
using System.Collections;

public class BossAI3d : MonoBehaviour {
	/// <summary>
	/// Movement, animation and pushback all act on this object, while trigger events arrive on the
	/// object that holds this script.
	/// </summary>
	public GameObject boss;
	public AnimationClip idleAnim;
	public AnimationClip walkAnim;
	public AnimationClip attackLandAnim;
	public AnimationClip attackLand2Anim;
	public AnimationClip earthquakeAnim;												
	public AnimationClip magicCallAnim;
	public AnimationClip magicFireAnim;
	public AnimationClip dizzyAnim;
	public AnimationClip dieAnim;
	public AnimationClip roaringAnim;
	
	/// <summary>
	/// Playback speeds set on each clip just before it plays; the walk runs at 0.6 of normal speed.
	/// </summary>
	private float idleAnimSpeed = 1.0f;
	private float walkAnimSpeed = 0.6f;
	private float attackLandAnimSpeed = 1.0f;
	private float attackLand2AnimSpeed = 1.0f;
	private float earthquackAnimSpeed = 1.0f;
	private float magicCallAnimSpeed = 1.0f;
	private float magicFireAnimSpeed = 1.0f;
	private float dizzyAnimSpeed = 1.0f;
	private float dieAnimSpeed = 1.0f;
	private float roaringAnimSpeed = 1.0f;
	
	public Transform attackPoint;
	public GameObject earthquackPrefab;
	public GameObject soulPrefab;
	public GameObject soulEnd;
	public GameObject fireRainStart;
	public GameObject callEnemyStart;
	public Transform dizzyPoint;
	public GameObject dizzyPrefab;
	public ParticleEmitter repelSmoke;
	public ParticleEmitter breathSmoke;
	public ParticleEmitter dieSmoke;
	
	public GameObject fireRainPrefab;
	public GameObject bossCallWave1;
	public GameObject bossCallWave2;
	public GameObject bossCallWave3;
	public GameObject bossCallWave4;
	public GameObject ImmunePrefab;
	public GameObject bossLight1;
	public GameObject bossLight2;

	
	public float damage;
	public float dmgFactor;
	private float attack1Damage;
	private float attack2Damage;
	
	/// <summary>
	/// Negative, so Translate moves the boss toward smaller x at 0.15 units per second until it
	/// reaches AttackLine.
	/// </summary>
	private float moveSpeed = -0.15f;
	private float frozenSpeed = 1.0f;
	
	/// <summary>
	/// The boss counts as arrived once its x is at or below this value.
	/// </summary>
	private float AttackLine = 0.6f;
	private static float AttackInterval = 2f;
	
	/// <summary>
	/// Static, so every instance shares it; ApplyMovement and Die are the only places that clear
	/// it.
	/// </summary>
	public static bool isArrived = false;
	
	private enum State {
		WALK = 1,
		ATTACK_LAND = 2,
		ATTACK_CASTLE = 3,
		DIZZY = 4,
		DIE = 5,
		RORING = 6,
	};
	
	private State state = State.WALK;
	
	private bool isDie = false;
	
	/// <summary>
	/// In attackType, values 1 to 3 are land attacks used in ATTACK_LAND and 4 to 6 are castle
	/// magic. IDLE is never assigned, so it stays 0 and matches none of them.
	/// </summary>
	private int ATTACK_LAND_1 = 1;
	private int ATTACK_LAND_2 = 2;
	private int ATTACK_LAND_3 = 3;
	private int ATTACK_MAGIC_1 = 4;
	private int ATTACK_MAGIC_2 = 5;
	private int ATTACK_MAGIC_3 = 6;
	
	/// <summary>
	/// When true, StopAction shows the immune effect instead of stunning. It is set during the
	/// earthquake, the summon, dizzy and roar.
	/// </summary>
	private bool isMagicInvalid = false;
	
	private CameraCtr cameraCtr;
	
	private Castle castle;
	
	private MusicManager musicManager;
	
	/// <summary>
	/// Refreshed only by CheckSoldierList on every fifth frame, so it can lag the soldiers list by
	/// a few frames.
	/// </summary>
	private bool hasSoldier = false;										
											
	/// <summary>
	/// Copy of the last IsMaigcCoolDown result, read later in the same ApplayState pass.
	/// </summary>
	private bool magicCoolDown = false;
	private static float MagicInterval = 15f;
	
	private float attackCD;
	private float magicCD;
	/// <summary>
	/// RoarDuring holds the roar clip length from Start and roarDuring is the live countdown.
	/// IsRoaringEnd clamps roarDuring to exactly 0, which the roarDuring == 0f test relies on.
	/// </summary>
	private static float Magic3During = 3f;
	private float magicDuring = 0f;
	private float dizzyDuring = 0f;
	private float RoarDuring = 0f;
	private float roarDuring = 0f;
	
	private int attackType;
	private int IDLE;
	
	private float soulTimer;
	
	private bool isRainStart = false;
	private int count = 0;
	private bool isOnceEnd = true;
	private bool isNewWave = true;
	private int fireRainNum = 4;
	
	private SoldiersAI2d targetSoldiersAI;
	/// <summary>
	/// Soldiers currently inside the trigger. OnTriggerEnter keeps duplicates out, so a single
	/// Remove clears an object.
	/// </summary>
	private ArrayList soldiers = new ArrayList();
	private int soldierNum;
	
	private static string TAG_IMMUNE = "Immune";
	private static string TAG_SOLDIERS = "Soldiers";
	
	
	void Awake()
	{
		Instantiate(bossLight1);
		Instantiate(bossLight2);
	}

	// Use this for initialization
	void Start () {
		// Damage grows linearly with stage. For example, damage 10, dmgFactor 0.5 and Stage 3 give
		// 10 * (0.5 * 2 + 1) = 20, so attack 2 deals 40.
		damage = damage * (dmgFactor * (GameConstants.Stage - 1) + 1);
		attack1Damage = damage;
		attack2Damage = damage * 2;
		
		musicManager = GameObject.FindGameObjectWithTag("MM").GetComponent<MusicManager>();
		
		repelSmoke.emit = false;
		breathSmoke.emit = true;
		dieSmoke.emit = false;
		
		fireRainStart.SetActiveRecursively(false);
		callEnemyStart.SetActiveRecursively(false);
		soulEnd.SetActiveRecursively(false);
		
		RoarDuring = roaringAnim.length;
		
		// The first spell can only be chosen after 15 seconds of cooldown ticking.
		magicCD = MagicInterval;
		
		cameraCtr = Camera.main.GetComponent<CameraCtr>();
		castle = Camera.main.GetComponent<Castle>();
		
		StartStage();
	}
	
	// Update is called once per frame
	void Update () {
		
		StageUpdate();
		CheckSoldierList();
		
		ApplyMovement();
		ApplayState();
		ApplyAnimation();
	}
	
	private void ApplyMovement()
	{
		if (state == State.DIE)
			return;
		
		// The state switch happens only on the frame the boss first crosses the line. If a stun
		// pushes it back past AttackLine, isArrived clears and the next crossing runs the switch
		// again.
		if (boss.transform.position.x <= AttackLine)
		{
			if (isArrived == false)
			{
				isArrived = true;
				
				if (hasSoldier == true)
					state = State.ATTACK_LAND;
				else
				{
					state = State.ATTACK_CASTLE;
					attackType = ATTACK_MAGIC_1;
					isMagicInvalid = false;
				}
					
			}
		}
		
		else if (isArrived == true)
		{
			isArrived = false;
		}
		
		// Only WALK translates, so the boss stands still while fighting, stunned, roaring or
		// casting.
		if (isArrived == false && state == State.WALK)
		{
			boss.transform.Translate(new Vector3(moveSpeed * Time.deltaTime, 0, 0));						
		}
	}
	
	/// <summary>
	/// Two mirrored branches. Before arrival, the boss walks and picks a timed spell. After
	/// arrival, it never walks and falls back to the soul-absorbing magic whenever it has no
	/// soldiers to fight. While dizzy, the method returns early, so no countdown except the dizzy
	/// one advances.
	/// </summary>
	private void ApplayState()
	{
		if (state == State.DIE)
			return;
		
		if (isArrived == false)
		{
			if (state == State.DIZZY)
			{
				isMagicInvalid = true;
				if (IsDizzyEnd())
				{
					state = State.RORING;
					roarDuring = RoarDuring;
					musicManager.PlaySound(MusicManager.GAME_BOSS_ROAR, 1.0f);
				}
				else return;
			}
			
			if (state == State.RORING)
			{
				isMagicInvalid = true;
				
				if (IsRoaringEnd())
				{
					if (hasSoldier == true) 
						state = State.ATTACK_LAND;
					else state = State.WALK;
				}
			}
			
			// Magic cooldown ticks in every live state except dizzy. Once it expires, the switch
			// to ATTACK_CASTLE waits for the roar and any land attack animation to finish, with
			// magicCD held at 0 meanwhile.
			if (IsMaigcCoolDown())
			{
				if (roarDuring == 0f)
				{
					if (IsAttackEnd())
						state = State.ATTACK_CASTLE;
				}
			}
			
			if (state == State.ATTACK_LAND)
			{
				if (IsAttackCoolDown())
				{	
					if (hasSoldier == true)
					{
						if (IsAttackEnd())
						{
							// Range with int bounds excludes the upper bound, so 71..99 gives a
							// 29% earthquake chance. Otherwise, 0..5 out of 0..9 gives attack 1
							// with 60% of the remaining chance.
							if (Random.Range(0, 100) > 70)
							{
								attackType = ATTACK_LAND_3;
								isMagicInvalid = true;
								StartCoroutine(AttackLand3Event());
							}
							else
							{	
								if (Random.Range(0, 10) < 6)
								{	
									attackType = ATTACK_LAND_1;
									isMagicInvalid = false;
									StartCoroutine(AttackLand1Event());
								}
								else
								{
									attackType = ATTACK_LAND_2;
									isMagicInvalid = false;
									StartCoroutine(AttackLand2Event());
								}
								
								musicManager.PlaySound(MusicManager.GAME_BOSS_ATK, 1.0f);
							}
							
							// Restarts the 2-second gap, which IsAttackCoolDown counts down on the
							// following frames.
							attackCD = AttackInterval;
						}
					}
					else
					{
						state = State.RORING;
						roarDuring = RoarDuring;
						musicManager.PlaySound(MusicManager.GAME_BOSS_ROAR, 1.0f);
					}
				}
				else
				{
					// While cooling down, a finished attack clip sets attackType to IDLE so
					// ApplyAnimation crossfades to idle.
					if (IsAttackEnd())
						attackType = IDLE;
				}
			}
			
			if (state == State.WALK)
			{
				
				isMagicInvalid = false;
				if (hasSoldier == true)
					state = State.ATTACK_LAND;
				
			}
			
			// magicCoolDown was set earlier in this pass. Resetting magicCD here makes it false
			// next frame, so a spell is picked once per expiry.
			if (state == State.ATTACK_CASTLE)
			{	
				if (magicCoolDown)
				{
					magicCD = MagicInterval;
					
					int rnd = Random.Range(0, 2);
					if (rnd == 0)
					{
						attackType = ATTACK_MAGIC_2;
						isMagicInvalid = false;
						
						if (fireRainStart.active == false) 
							fireRainStart.SetActiveRecursively(true);
						MagicFireRainEvent();
					}
					else
					{
						magicDuring = Magic3During;
						attackType = ATTACK_MAGIC_3;
						isMagicInvalid = true;
						
						if (callEnemyStart.active == false) 
							callEnemyStart.SetActiveRecursively(true);
						
						StartCoroutine(MagicCallEnemys());
					}
				}
				else
				{
					
					// Only the summon ends by itself. The fire rain stays active in this state
					// until a stun, death, or the next cooldown expiry picks again.
					if (attackType == ATTACK_MAGIC_3)
					{
						if (IsMagicEnd())
						{
							magicCD = MagicInterval;
							if (hasSoldier == true) 
								state = State.ATTACK_LAND;
							else state = State.WALK;
							
							if (fireRainStart.active == true) 
								fireRainStart.SetActiveRecursively(false);
							if (callEnemyStart.active == true) 
								callEnemyStart.SetActiveRecursively(false);
						}
					}
				}
			}
		}
		
		else
		{
			if (state == State.DIZZY)
			{
				isMagicInvalid = true;
				if (IsDizzyEnd())
				{
					state = State.RORING;
					roarDuring = RoarDuring;
					
					musicManager.PlaySound(MusicManager.GAME_BOSS_ROAR, 1.0f);
				}
				else return;
			}
			
			if (state == State.RORING)
			{
				isMagicInvalid = true;
				
				if (IsRoaringEnd())
				{
					if (hasSoldier == true) 
						state = State.ATTACK_LAND;
					else 
					{
						state = State.ATTACK_CASTLE;
						attackType = ATTACK_MAGIC_1;
						isMagicInvalid = false;
					}
				}
			}
			
			// The body is empty, but the call still advances magicCD and sets magicCoolDown. This
			// means a pending spell can start as soon as the boss is back behind the line.
			if (IsMaigcCoolDown())
			{
			}
			
			if (state == State.ATTACK_LAND)
			{
				if (IsAttackCoolDown())
				{	
					if (hasSoldier == true)
					{
						if (IsAttackEnd())
						{
							if (Random.Range(0, 100) > 70)
							{
								attackType = ATTACK_LAND_3;
								StartCoroutine(AttackLand3Event());
								
								isMagicInvalid = true;
							}
							else
							{
								if (Random.Range(0, 10) < 6)
								{	
									attackType = ATTACK_LAND_1;
									StartCoroutine(AttackLand1Event());
									isMagicInvalid = false;
								}
								else
								{
									attackType = ATTACK_LAND_2;
									StartCoroutine(AttackLand2Event());
									isMagicInvalid = false;
								}
								
								musicManager.PlaySound(MusicManager.GAME_BOSS_ATK, 1.0f);
							}
							
							attackCD = AttackInterval;
						}
					}	
					else
					{
						state = State.RORING;
						roarDuring = RoarDuring;
						
						musicManager.PlaySound(MusicManager.GAME_BOSS_ROAR, 1.0f);
					}
				}
				else
				{
					if (IsAttackEnd())
						attackType = IDLE;
				}
			}
			
			// Once arrived, the castle attack is the soul absorb, reasserted every frame.
			if (state == State.ATTACK_CASTLE)
			{
				attackType = ATTACK_MAGIC_1;
				isMagicInvalid = false;
			}
		}
	}
	
	/// <summary>
	/// Ignored while dead or already dizzy, so a running stun is not extended. An immune effect
	/// spawns only when none tagged Immune exists, which keeps them from stacking.
	/// </summary>
	public void StopAction()
	{
		if (state == State.DIE || state == State.DIZZY)
			return;
		
		if (isMagicInvalid == true)
		{
			if (GameObject.FindWithTag(TAG_IMMUNE) == null)
				Instantiate(ImmunePrefab, new Vector3(dizzyPoint.position.x + 0.1f,
						dizzyPoint.position.y + 0.1f, dizzyPoint.position.z), Quaternion.identity);
		}
		else
		{	
			ApplyDizzy();
		}
	}
	
	/// <summary>
	/// Runs after ApplayState. Land attacks crossfade only when IsAttackEnd is true, that is when
	/// the chosen clip is not playing, so an attack already in progress is not restarted. The
	/// castle branch also drives per-frame magic effects.
	/// </summary>
	private void ApplyAnimation()
	{
		
		if (state == State.DIZZY)
		{
			boss.animation[dizzyAnim.name].speed = dizzyAnimSpeed;
			boss.animation.Play(dizzyAnim.name);
		}
		
		if (state == State.RORING)
		{
			boss.animation[roaringAnim.name].speed = roaringAnimSpeed;
			boss.animation.CrossFade(roaringAnim.name);
		}
		
		if (state == State.ATTACK_LAND) 
		{
			
			if (IsAttackEnd())
			{
				if (attackType == ATTACK_LAND_3)
				{
					boss.animation[earthquakeAnim.name].speed = earthquackAnimSpeed;
					boss.animation.CrossFade(earthquakeAnim.name);
				}
				else if (attackType == ATTACK_LAND_1)
				{
					boss.animation[attackLandAnim.name].speed = attackLandAnimSpeed;
					boss.animation.CrossFade(attackLandAnim.name);
				}
				else if (attackType == ATTACK_LAND_2)
				{
					boss.animation[attackLand2Anim.name].speed = attackLand2AnimSpeed;
					boss.animation.CrossFade(attackLand2Anim.name);
				}
				else if (attackType == IDLE)
				{
					boss.animation[idleAnim.name].speed = idleAnimSpeed;
					boss.animation.CrossFade(idleAnim.name);
				}
			}			
		
		}
		
		if (state == State.WALK) 
		{
			boss.animation[walkAnim.name].speed = walkAnimSpeed;
			boss.animation.CrossFade(walkAnim.name);
		}
		
		
		if (state == State.ATTACK_CASTLE)
		{
			if (attackType == ATTACK_MAGIC_1)
			{
				boss.animation[magicFireAnim.name].speed = magicFireAnimSpeed;
				boss.animation.CrossFade(magicFireAnim.name);
				MagicAbsorbSoul();
			}
			else if (attackType == ATTACK_MAGIC_2)
			{
				boss.animation[magicCallAnim.name].speed = magicCallAnimSpeed;
				boss.animation.CrossFade(magicCallAnim.name);
				FireRainUpdate();
			}
			else if (attackType == ATTACK_MAGIC_3)
			{
				boss.animation[magicCallAnim.name].speed = magicCallAnimSpeed;
				boss.animation.CrossFade(magicCallAnim.name);
			}
		}
	}
	
	private void ApplyDieAnimation()
	{
		boss.animation[dieAnim.name].speed = dieAnimSpeed;
		boss.animation.CrossFade(dieAnim.name);
	}
	
	/// <summary>
	/// The dizzy effect appears 0.2 seconds in and the repel smoke stops 0.7 seconds in. A fire
	/// rain in progress is cancelled and its cooldown restarted.
	/// </summary>
	private void ApplyDizzy()
	{
		StartCoroutine(InitDizzyEffect());
		
		if (state == State.ATTACK_CASTLE)
		{
			if (attackType == ATTACK_MAGIC_2)
			{
				isRainStart = false;
				magicCD = MagicInterval;
			
				if (fireRainStart.active == true) 
					fireRainStart.SetActiveRecursively(false);
			}
		
			if (soulEnd.active == true) 
				soulEnd.SetActiveRecursively(false);
		}
		
		dizzyDuring = 3f;
		state = State.DIZZY;
		
		Vector3 bossPosition = boss.transform.position;
		// The pushback is skipped if it would pass x 1.75. For example, x 1.2 moves to 1.55 over
		// one second, while x 1.5 would reach 1.85 and stays put.
		if (bossPosition.x + 0.35f <= 1.75f)
		{
			bossPosition.x += 0.35f;
			iTween.MoveTo(boss, bossPosition, 1.0f);
			repelSmoke.emit = true;
			StartCoroutine(StopSmokeEmit());
		}
	}
	
	private IEnumerator InitDizzyEffect()
	{
		yield return new WaitForSeconds(0.2f);
		
		Instantiate(dizzyPrefab, dizzyPoint.position, Quaternion.identity);
	}
	
	private IEnumerator StopSmokeEmit()
	{
		yield return new WaitForSeconds(0.7f);
		
		repelSmoke.emit = false;
	}
	
	/// <summary>
	/// Each call consumes one frame's time, and it is only called while in ATTACK_LAND, so the gap
	/// pauses in other states.
	/// </summary>
	private bool IsAttackCoolDown()
	{
		attackCD -= Time.deltaTime;
		if (attackCD <= 0)
		{
			attackCD = 0;
			return true;
		}
		
		return false;
	}
	
	private bool IsMaigcCoolDown()
	{
		magicCD -= Time.deltaTime;
		if (magicCD <= 0)
		{
			magicCD = 0f;
			magicCoolDown = true;
			return true;
		}
		
		magicCoolDown = false;
		return false;
	}
	
	private bool IsMagicEnd()
	{
		magicDuring -= Time.deltaTime;
		if (magicDuring <= 0)
		{
			magicDuring = 0f;
			return true;
		}
		
		return false;
	}
	
	private bool IsDizzyEnd()
	{
		dizzyDuring -= Time.deltaTime;
		if (dizzyDuring <= 0)
		{
			dizzyDuring = 0f;
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// Land attacks end when their clip stops playing. Any other attackType counts as ended, so
	/// IDLE and magic never block the transitions that wait on this.
	/// </summary>
	private bool IsAttackEnd()
	{
		if (attackType == ATTACK_LAND_3)
		{
			if (!boss.animation.IsPlaying(earthquakeAnim.name))
				return true;
			else return false;
		}
		
		else if (attackType == ATTACK_LAND_1)
		{		
			if (!boss.animation.IsPlaying(attackLandAnim.name))
				return true;
			else return false;
		}
		
		else if (attackType == ATTACK_LAND_2)
		{
			if (!boss.animation.IsPlaying(attackLand2Anim.name))
				return true;
			else return false;
		}
		else return true;
	}
	
	private bool IsRoaringEnd()
	{
		roarDuring -= Time.deltaTime;
		if (roarDuring <= 0)
		{
			roarDuring = 0;
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// Hits whoever is in the list 0.5 seconds after the swing starts, so soldiers that left the
	/// trigger in that time are spared.
	/// </summary>
	private IEnumerator AttackLand1Event()
	{
		yield return new WaitForSeconds(0.5f);
		for (int i = 0; i < soldiers.Count; i++)
		{
			((GameObject)soldiers[i]).GetComponent<SoldiersAI2d>().BeInjured(attack1Damage);
		}
	}
	
	private IEnumerator AttackLand2Event()
	{
		yield return new WaitForSeconds(0.5f);
		for (int i = 0; i < soldiers.Count; i++)
		{
			((GameObject)soldiers[i]).GetComponent<SoldiersAI2d>().BeInjured(attack2Damage);
		}
	}
	
	/// <summary>
	/// This method spawns the earthquake prefab, shakes the camera and plays the explosion sound,
	/// but applies no damage itself.
	/// </summary>
	private IEnumerator AttackLand3Event()
	{
		yield return new WaitForSeconds(0.8f);
		cameraCtr.ShakeCamera3();
		Instantiate(earthquackPrefab, attackPoint.position, Quaternion.identity);
		
		musicManager.PlaySound(MusicManager.GAME_FIRE_EXP, 1.0f);
	}
	
	/// <summary>
	/// After 0.8 seconds, either wave is equally likely. Below stage 80, the choice is between
	/// waves 1 and 2, and from stage 80 it is between waves 3 and 4.
	/// </summary>
	private IEnumerator MagicCallEnemys()
	{
		yield return new WaitForSeconds(0.8f);
		
		if (Random.Range(0, 2) == 0)
		{	
			if (GameConstants.Stage < 80)
				Instantiate(bossCallWave1);
			else 
				Instantiate(bossCallWave3);
		}
		
		else {
			if (GameConstants.Stage < 80)
				Instantiate(bossCallWave2);
			else
				Instantiate(bossCallWave4);
		}
	}
	
	/// <summary>
	/// Called every frame of ATTACK_MAGIC_1 from ApplyAnimation. At 60 frames per second, soulTimer
	/// passes 1.0 on about the 61st frame, spawning a soul and resetting.
	/// </summary>
	private void MagicAbsorbSoul()
	{
		if (soulEnd.active == false) soulEnd.SetActiveRecursively(true);
		
		soulTimer += Time.deltaTime;
		if (soulTimer > 1.0f)
		{
			soulTimer = 0;
			Instantiate(soulPrefab);
			musicManager.PlaySound(MusicManager.GAME_BOSS_MAGIC, 0.7f);
		}
	}
	
	private void MagicFireRainEvent()
	{
		count = 0;
		isRainStart = true;
		isOnceEnd = false;
	}
	
	/// <summary>
	/// Each cycle spawns fireRainNum fire rain objects, one per frame. Release then blocks new spawns
	/// for 1.2 seconds, and this repeats until isRainStart is cleared.
	/// </summary>
	private void FireRainUpdate()
	{
		// With fireRainNum 4, each of the four frames after isNewWave turns true spawns one rain
		// and the fifth sets isOnceEnd. The next frame restarts the count and calls Release, which
		// holds spawning by keeping isNewWave false.
		if (!isRainStart) return;
		
		if (isOnceEnd)
		{
			isOnceEnd = false;
			count = 0;
			isNewWave = false;
			StartCoroutine(Release());
		}
		
		if (!isOnceEnd && isNewWave)
		{
			if (count != fireRainNum)
			{
				 count++;
				 Instantiate(fireRainPrefab);
			}
			
			else isOnceEnd = true;
		}
	}
	
	/// <summary>
	/// The explosion sound follows 0.8 seconds after the tail sound, while the next wave waits 1.2
	/// seconds.
	/// </summary>
	private IEnumerator Release()
	{
		musicManager.PlaySound(MusicManager.GAME_MAGIC_TAIL, 1.0f);
		StartCoroutine(FireRainExp());
		
		yield return new WaitForSeconds(1.2f);
		
		isNewWave = true;
	}
	
	private IEnumerator FireRainExp()
	{
		yield return new WaitForSeconds(0.8f);
		musicManager.PlaySound(MusicManager.GAME_FIRE_EXP, 1.0f);
	}
	
	/// <summary>
	/// A dead target is cleared instead of being attacked. A living one puts the boss into
	/// ATTACK_LAND.
	/// </summary>
	private void AttackSoldier(GameObject target)
	{
		targetSoldiersAI = target.gameObject.GetComponent<SoldiersAI2d>();
		if (targetSoldiersAI.IsDied() == true)
			targetSoldiersAI = null;
		else state = State.ATTACK_LAND;
	}
	
	/// <summary>
	/// Runs on every fifth frame. The i-- after a removal makes the loop revisit the index that the
	/// next element shifted into, so two dead soldiers in a row are both removed.
	/// </summary>
	private void CheckSoldierList()
	{
		
		if (Time.frameCount % 5 != 0) return; 
				
		for (int i = 0; i < soldiers.Count; i++)
		{
			if (((GameObject)soldiers[i]).GetComponent<SoldiersAI2d>().IsDied())
			{
				soldiers.Remove(soldiers[i]);
				i--;
			}
		}
		
		if (soldiers.Count == 0)
			hasSoldier = false;
		else hasSoldier = true;
	}
	
	void OnTriggerEnter(Collider other)
	{
		if (other.CompareTag(TAG_SOLDIERS))
		{
			if (!(soldiers.Contains(other.gameObject))) soldiers.Add(other.gameObject);
		}
	}
	
	void OnTriggerExit(Collider other)
	{
		if (other.CompareTag(TAG_SOLDIERS))
		{
			if (soldiers.Contains(other.gameObject)) soldiers.Remove(other.gameObject);
		}
	}
	
	/// <summary>
	/// Clearing the static isArrived lets a later boss start by walking. Setting life to 0 on every
	/// EnemyAI2d ends all summoned enemies with the boss. isDie is set 3 seconds later, which is
	/// what StageUpdate waits for.
	/// </summary>
	public void Die()
	{
		musicManager.PlaySound(MusicManager.GAME_BOSS_DIE, 1.0f);
		
		state = State.DIE;
		ApplyDieAnimation();
		
		isArrived = false;
		isRainStart = false;
		
		breathSmoke.emit = false;
		
		if (fireRainStart.active) 
				fireRainStart.SetActiveRecursively(false);
		if (callEnemyStart.active) 
				callEnemyStart.SetActiveRecursively(false);
		if (soulEnd.active == true) 
				soulEnd.SetActiveRecursively(false);
		
		GameObject dizzyEffect = GameObject.FindWithTag("DizzyEffect");
		if (dizzyEffect != null)
			Destroy(dizzyEffect);
		
		EnemyAI2d[] enemys = FindObjectsOfType(typeof(EnemyAI2d)) as EnemyAI2d[];
		foreach (EnemyAI2d enemy in enemys)
			enemy.life = 0;
		
		StartCoroutine(EmitDieSmoke());
		StartCoroutine(DieEnd());
	}
	
	private IEnumerator DieEnd()
	{
		yield return new WaitForSeconds(3.0f);		
		isDie = true;
	}
	
	private IEnumerator EmitDieSmoke()
	{
		yield return new WaitForSeconds(1.0f);
		dieSmoke.emit = true;
	}	
	
	private void StartStage()		
	{
		GameConstants.KillEnemyNum = 0;
	}
	
	private bool once = false;
	/// <summary>
	/// The once flag makes the ending run a single time. A boss death adds itself to the kill count
	/// and opens the game over screen after a second, while a castle death pauses immediately and
	/// loads the end animation additively.
	/// </summary>
	private void StageUpdate()
	{
		if (isDie || castle.IsDied())
		{	
			if (once == false)
			{
				once = true;
			if (isDie == true)
			{
				GameConstants.KillEnemyNum++;
				StartCoroutine(OpenGameOverImmediatly());	
			}		
			else 
			{	
				Time.timeScale = 0;
				Application.LoadLevelAdditiveAsync("EndAnimUI");
			}
			
			// The 1.0f factor makes the health ratio floating-point; for example, life 50 of
			// totalLife 200 gives 0.25.
			EndPageCtr.SetData(GameConstants.Stage, GameConstants.KillEnemyNum,
					castle.life * 1.0f / castle.totalLife, Time.timeSinceLevelLoad, true);
			}
		}
	}
	
	private IEnumerator OpenGameOverImmediatly()
	{
		// WaitForSeconds counts scaled time, so this second must pass before timeScale is set to 0
		// below.
		yield return new WaitForSeconds(1.0f);
		
		Time.timeScale = 0;
		Application.LoadLevelAsync("GameOverUI");
	}
}
