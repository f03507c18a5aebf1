/*
 * Runs one enemy from spawn to death. Start finds the enemy's records by g_nID on the "Database"
 * object, and LoadProperties copies its stats and sets a random height. Each physics step,
 * FixedUpdate picks a target and decides whether to move or attack, then applies ammo status
 * effects and sends the state to the Animator. Animation events call FireBullet, EndAttack and the
 * slide methods. TakeDamage lowers HP, and FixedUpdate turns zero HP into Die, which counts the
 * kill, may drop items, and spawns an explosion or starts a boss death animation.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;
using System;

public class EnemyController : MonoBehaviour {
	//for create monster
	private bool m_bHasMonsterFX;
	/// <summary>
	/// Set only when a monster-FX record matches g_nID; every use is guarded by m_bHasMonsterFX.
	/// </summary>
	private MonsterFXDb m_dbMonsterFX;
	private GameObject m_goCharacter;
	private GameObject m_goPort;
	private Rigidbody2D m_rb2dBody;
	private GameObject m_goAudioController;
	private Animator m_animator;
	/// <summary>
	/// Stays false when no MonsterDb record matches g_nID, which keeps the facing logic in Update
	/// and all of FixedUpdate idle.
	/// </summary>
	private bool m_bPropertiesLoaded;

	//Monster ID database
	public int g_nID;
	/// <summary>
	/// Size of the death explosion; Die doubles it before use, so 0.5 gives an explosion of scale
	/// 1.
	/// </summary>
	public float g_fMonsterSize;
	//Select data from monster database
	private int m_nTypeMonster; //0: Monster thuong, 1: Boss
	private int m_nMaxHP;
	private int m_nMovementSpeed;
	private int m_nCurrentMovementSpeed;
	private float m_fDelayAttack;
	/// <summary>
	/// Zero marks a ground monster; a positive value marks a flying one that stays kinematic and
	/// fires flat shots.
	/// </summary>
	private float m_fPositionY;
	/// <summary>
	/// Filled by rank 1 to 4 in LoadProperties; DecideAttack reads their Rate values as cumulative
	/// percentages.
	/// </summary>
	private Atk m_oAttack1;
	private Atk m_oAttack2;
	private Atk m_oAttack3;
	private Atk m_oAttack4;
	private float m_fDropRate;
	private DropPack[] m_arDropList;
	//Monster active properties
	private float m_fCurrentHP;
	public bool m_bIsDead;
	private bool m_bGotHit;
	private bool m_bIsAbleToMove;
	private bool m_bIsAbleToAttack;
	private float m_fTimeForNextMove;
	private float m_fTimeForNextAttack;
	private float m_fDistanceFromGun;
	/// <summary>
	/// -1 when the target lies to the left, 1 when to the right; it multiplies walking velocity,
	/// bullet velocity and slide velocity.
	/// </summary>
	private int m_nFaceDirection;
	private int m_nAttackCounter;
	/// <summary>
	/// Distance from the weapon to the target within which the enemy stops and attacks; zero marks
	/// a contact attacker handled in OnTriggerEnter2D.
	/// </summary>
	private float m_fRangerAttack;
	private int m_nDamageAttack;
	/// <summary>
	/// Time.time before which monster FX is not applied again; FireBullet and DealDamage share this
	/// cooldown.
	/// </summary>
	private float m_fMonsterFXCounter;
	//Ammo FX

	private bool m_bAffectByAmmoFX;
	private bool m_bIsSlowed;
	private bool m_bIsHarrased;
	private bool m_bIsStuned;
	/// <summary>
	/// Time.time at which the current ammo effects end.
	/// </summary>
	private float m_fAffectByAmmoFXCounter;
	private bool m_bIsGrounded;
	/// <summary>
	/// False when the mission has no monster target; the enemy then walks toward the Gate and sits
	/// on the ThroughPlayer layer.
	/// </summary>
	private bool m_bAttackMC;
	private bool m_bSliding;
	//Prefab
	public GameObject g_goExplosion;
	public GameObject g_goBullet;
	public GameObject g_goSlow;
	public GameObject g_goHarras;
	public GameObject g_goStun;

	private float timeQuaiKhongOTrongPhamViManHinh;
	/// <summary>
	/// Called from Start for each matching record, so with duplicate IDs the last record wins;
	/// attacks with a rank outside 1 to 4 are ignored, and a repeated rank keeps the last one.
	/// </summary>
	void LoadProperties (MonsterDb p_oMonsterDb) {
		m_nTypeMonster = p_oMonsterDb.TypeMonster;
		m_nMaxHP = p_oMonsterDb.HP;
		m_nMovementSpeed = p_oMonsterDb.Speed;
		m_nCurrentMovementSpeed = m_nMovementSpeed;
		m_fDelayAttack = p_oMonsterDb.DelayAttack;
		// Randomises height by up to 10%: OY 2 gives a height between 1.8 and 2.2.
		m_fPositionY = p_oMonsterDb.OY * UnityEngine.Random.Range (0.9f, 1.1f);
		foreach (Atk oAtk in p_oMonsterDb.AttackList) {
			if (oAtk.Rank == 1) {
				m_oAttack1 = oAtk;
			}
			if (oAtk.Rank == 2) {
				m_oAttack2 = oAtk;
			}
			if (oAtk.Rank == 3) {
				m_oAttack3 = oAtk;
			}
			if (oAtk.Rank == 4) {
				m_oAttack4 = oAtk;
			}
		}
		m_fDropRate = p_oMonsterDb.DropRate;
		m_arDropList = p_oMonsterDb.DropList;
		m_fCurrentHP = m_nMaxHP;
		transform.position = new UnityEngine.Vector3 (transform.position.x, m_fPositionY, transform.position.z);
		// Flying enemies are made kinematic so gravity does not pull them to the ground.
		if (m_fPositionY > 0) {
			m_rb2dBody.bodyType = RigidbodyType2D.Kinematic;
		}
		m_bPropertiesLoaded = true;
	}

	// Use this for initialization
	void Start () {
		m_rb2dBody = gameObject.GetComponent<Rigidbody2D> ();
		m_animator = GetComponent<Animator> ();
		m_goAudioController = gameObject.transform.Find ("AudioController").gameObject;
		m_bPropertiesLoaded = false;
		GameObject oGameObject = GameObject.Find ("Database");
		// Linear scan of the whole list, calling LoadProperties for each record whose ID matches.
		MonsterDb[] aMonsterDb = oGameObject.GetComponent<MonsterDbLoader> ().m_oMonsterDbList.MonsterDbList;
		foreach (MonsterDb oMonsterDb in aMonsterDb) {
			if (this.g_nID == oMonsterDb.IDMonster) {
				LoadProperties (oMonsterDb);
			}
		}
		//For create monster fx
		m_bHasMonsterFX = false;
		MonsterFXDb[] aMonsterFXDb = oGameObject.GetComponent<MonsterFXDbLoader> ().m_oMonsterFXDbList.MonsterFXDbList;
		foreach (MonsterFXDb oMonsterFXDb in aMonsterFXDb) {
			if (this.g_nID == oMonsterFXDb.IDMonster) {
				m_dbMonsterFX = oMonsterFXDb;
				m_bHasMonsterFX = true;
			}
		}
		m_bIsDead = false;
		m_bGotHit = false;
		m_bIsAbleToMove = false;
		m_bIsAbleToAttack = false;
		m_fTimeForNextAttack = 0;
		m_fTimeForNextMove = 0;
		m_nFaceDirection = -1;
		m_nAttackCounter = 1;
		m_fRangerAttack = 0;
		m_nDamageAttack = 0;
		m_fMonsterFXCounter = 0;
		// Rolled once here so m_fRangerAttack holds a real range before the first FixedUpdate
		// compares distances against it.
		DecideAttack ();
		m_bAffectByAmmoFX = false;
		m_bIsSlowed = false;
		m_bIsHarrased = false;
		m_bIsStuned = false;
		m_fAffectByAmmoFXCounter = 0;
		m_bIsGrounded = false;
		m_bAttackMC = true;
		m_bSliding = false;
		// Without a monster target, the enemy moves through the player instead of colliding with
		// it.
		if (!GameObject.Find ("Mission").GetComponent<LoadMissionController> ().g_bMonsterTarget) {
			m_bAttackMC = false;
			gameObject.layer = LayerMask.NameToLayer ("ThroughPlayer");
		}
		if (m_nTypeMonster == 1) {
			GameObject.Find ("BossHPBar").transform.parent.GetComponent<Animator> ().SetTrigger ("tShow");
		}
	}
	// Update is called once per frame
	void Update () {
		if (m_bPropertiesLoaded && !m_bIsDead && !m_bSliding) {
			//Quay mat la quay ca body
			Vector3 v3Scale = transform.localScale;
			// x is made negative, then multiplied by the facing direction, so facing -1 gives a
			// positive scale and facing 1 a negative one; at zero speed it stays negative.
			v3Scale.x = Mathf.Abs (v3Scale.x) * (-1);
			if (m_nCurrentMovementSpeed > 0) {
				v3Scale.x *= m_nFaceDirection;
			}
			transform.localScale = v3Scale;
		}
		if (m_nTypeMonster == 1) {
			// Fill ratio of the boss bar, e.g. 250 of 1000 HP gives 0.25.
			GameObject.Find ("BossHPBar").GetComponent<Image> ().fillAmount = (float)m_fCurrentHP / (float)m_nMaxHP;
		}
	}
	void FixedUpdate () {
		if (m_bPropertiesLoaded && !m_bIsDead) {
			//Kiếm tra máu đã cạn chưa, nếu cạn thì chết.
			if (m_fCurrentHP <= 0) {
				// Death is detected here rather than in TakeDamage, so the harassment drain in
				// HandleAmmoFX can kill too.
				m_fCurrentHP = 0;
				m_bIsDead = true;
				Die (true);
			}
			if (gameObject.transform.position.y < -3) {
				// Falling below this height removes the enemy with no kill credit or drop.
				Destroy (gameObject);
			}

			//Tìm object character, nếu tìm thấy mới chấp nhận hoạt động, nếu character bị chết thì enemy thoát khỏi xung đột luôn
			if (!m_goCharacter) {
				// Searched every step until a Player exists; nothing else runs in the meantime
				// except ammo effects and the animator.
				m_goCharacter = GameObject.FindGameObjectWithTag ("Player");
			} else {
				if (m_goCharacter.GetComponent<MCController> ().m_bIsDead) {
					// Returning here also skips HandleAmmoFX and UpdateAnimator, so the enemy
					// freezes once the player is dead.
					return;
				}
				GameObject goTarget = GetTargetAttack ();
				float fDistanceFromMC = gameObject.transform.position.x - goTarget.transform.position.x;
				// Range is measured from the "Weapon" child rather than the body centre.
				m_fDistanceFromGun = transform.Find ("Weapon").transform.position.x - goTarget.transform.position.x;
				m_nFaceDirection = (m_fDistanceFromGun > 0) ? -1 : 1;			//Change direction of enemy
				// The despawn distance scales with the aspect ratio: a 1920x1080 screen gives 5 ×
				// 1920 / 1080 × 3 ≈ 26.7 units.
				if (Mathf.Abs (m_fDistanceFromGun) > 5f * Screen.width / Screen.height * 3f) {
					Destroy (gameObject);
				}
				if (Mathf.Abs (m_fDistanceFromGun) <= m_fRangerAttack) {
					if (!m_bSliding) {
						m_bIsAbleToAttack = true;
						// A grounded ground monster turns Static so it is not pushed while
						// attacking; others only lose horizontal velocity.
						if (m_fPositionY == 0 && m_bIsGrounded) {
							m_rb2dBody.bodyType = RigidbodyType2D.Static;
						} else if (m_rb2dBody.bodyType != RigidbodyType2D.Static) {
							m_rb2dBody.velocity = new UnityEngine.Vector2 (0f, m_rb2dBody.velocity.y);
						}
						m_bIsAbleToMove = false;
					}
				} else {
					m_bIsAbleToMove = true;
				}
				if (goTarget.CompareTag ("Player")) {
					if (m_bAttackMC) {
						m_nFaceDirection = (fDistanceFromMC > 0) ? -1 : 1;
					} else {
						// Ignoring the player, the enemy heads for the Gate, keeps moving and
						// never attacks.
						fDistanceFromMC = gameObject.transform.position.x - GameObject.FindGameObjectWithTag ("Gate").transform.position.x;
						m_nFaceDirection = (fDistanceFromMC > 0) ? -1 : 1;
						m_bIsAbleToMove = true;
						m_bIsAbleToAttack = false;
					}
				}
				// These vetoes come after the range check, so cooldowns, stun and slide override
				// whatever it decided.
				if (Time.time < m_fTimeForNextAttack) {
					m_bIsAbleToAttack = false;
				}
				if (Time.time < m_fTimeForNextMove) {
					m_bIsAbleToMove = false;
				}
				if (m_bIsStuned) {
					m_bIsAbleToAttack = false;
					m_bIsAbleToMove = false;
				}
				if (m_bSliding) {
					// The slide velocity from BeginSlide is left as it is; only normal movement
					// and attacks are switched off.
					m_rb2dBody.bodyType = RigidbodyType2D.Dynamic;
					m_bIsAbleToMove = false;
					m_bIsAbleToAttack = false;
				}
				//Xử lí vật lí
				if (m_bIsAbleToMove) {
					if (m_fPositionY == 0) {
						m_rb2dBody.bodyType = RigidbodyType2D.Dynamic;
					} else {
						m_rb2dBody.bodyType = RigidbodyType2D.Kinematic;
					}
					// Speed is scaled by the fixed step: speed 100 at the default 0.02 s step
					// gives 2 units per second.
					m_rb2dBody.velocity = new Vector2 (m_nFaceDirection * m_nCurrentMovementSpeed * Time.deltaTime, m_rb2dBody.velocity.y);
				}
				if(m_bIsAbleToAttack) {
					// Rerolled every step the enemy may attack, so range, damage and animation
					// rank can change until EndAttack starts the cooldown.
					DecideAttack ();
				}
			}
			HandleAmmoFX ();
			UpdateAnimator ();
		}
	}
	GameObject GetTargetAttack() {
		GameObject goTarget = m_goCharacter;
		// Starts with the player as target and replaces it with a nearer supporter.
		float fDistanceFromMC = gameObject.transform.position.x - m_goCharacter.transform.position.x;
		float fDistanceFromTarget = Mathf.Abs (fDistanceFromMC);
		GameObject[] arSupporter = GameObject.FindGameObjectsWithTag ("Supporter");
		foreach (GameObject goSupporter in arSupporter) {
			float fDistanceFromSupporter = gameObject.transform.position.x - goSupporter.transform.position.x;
			if (m_bAttackMC) {
				// A supporter counts only when it lies on the same side as the player and nearer:
				// enemy at x 10, player at 0, supporter at 4 gives 10 × 6 > 0 and 6 < 10, so the
				// supporter is chosen; one at 12 gives a negative product and is skipped.
				if (fDistanceFromMC * fDistanceFromSupporter > 0 && Mathf.Abs (fDistanceFromSupporter) < fDistanceFromTarget) { 	//Kiểm tra nếu Supporter bị chặn thì enemy ko đuổi theo nữa
					fDistanceFromTarget = Mathf.Abs (fDistanceFromSupporter);
					goTarget = goSupporter;
				}
			} else {
				// When not attacking the player, only supporters to the enemy's left qualify.
				if (fDistanceFromSupporter > 0 && fDistanceFromSupporter < fDistanceFromTarget) { 	//Kiểm tra nếu Supporter bị chặn thì enemy ko đuổi theo nữa
					fDistanceFromTarget = fDistanceFromSupporter;
					goTarget = goSupporter;
				}
			}
		}
		// A destroyed wall or gun sends the enemy back to the player, not to the next nearest
		// supporter.
		if (goTarget.GetComponent<SupporterWallController> () && goTarget.GetComponent<SupporterWallController> ().g_fCurrentHP <= 0) {
			goTarget = m_goCharacter;
		}
		if (goTarget.GetComponent<SupporterMachineGunController> () && goTarget.GetComponent<SupporterMachineGunController> ().g_fCurrentHP <= 0) {
			goTarget = m_goCharacter;
		}
		return goTarget;
	}
	void UpdateAnimator() {
		//Update animation settings
		m_animator.SetBool ("bIsAbleToAttack", m_bIsAbleToAttack);
		m_animator.SetInteger ("nAttackCounter", m_nAttackCounter);
		m_animator.SetBool("bIsAbleToMove", m_bIsAbleToMove);
		m_animator.SetBool("bGotHit", m_bGotHit);
		// Sent to the Animator for one step only, while the body is held Static.
		if (m_bGotHit) {
			m_rb2dBody.bodyType = RigidbodyType2D.Static;
			m_bGotHit = false;
		}
	}
	void DecideAttack() {
		// Rates are cumulative percentages: with rates 30, 20 and 10, a roll of 45 picks attack 2
		// and a roll of 75 falls through to attack 4. Range is 80 to 100% of the attack's Ranger.
		float fPercent = UnityEngine.Random.Range (0f, 100f);
		if (fPercent < m_oAttack1.Rate) {
			m_fRangerAttack = m_oAttack1.Ranger * UnityEngine.Random.Range (0.8f, 1f);
			m_nDamageAttack = m_oAttack1.Damage;
			m_nAttackCounter = 1;
			return;
		}
		if (fPercent < m_oAttack1.Rate + m_oAttack2.Rate) {
			m_fRangerAttack = m_oAttack2.Ranger * UnityEngine.Random.Range (0.8f, 1f);
			m_nDamageAttack = m_oAttack2.Damage;
			m_nAttackCounter = 2;
			return;
		}
		if (fPercent < m_oAttack1.Rate + m_oAttack2.Rate + m_oAttack3.Rate) {
			m_fRangerAttack = m_oAttack3.Ranger * UnityEngine.Random.Range (0.8f, 1f);
			m_nDamageAttack = m_oAttack3.Damage;
			m_nAttackCounter = 3;
			return;
		}
		m_fRangerAttack = m_oAttack4.Ranger * UnityEngine.Random.Range (0.8f, 1f);
		m_nDamageAttack = m_oAttack4.Damage;
		m_nAttackCounter = 4;
	}
	//Animation function
	void FireBullet () {
		//Create bullet
		//Tính toán đường đi là parabol đó
		GameObject goBullet = Instantiate (g_goBullet, transform.Find ("Weapon").transform.position, Quaternion.identity);
		// Called from the attack animation, using the distance m_fDistanceFromGun stored by the
		// last FixedUpdate.
		goBullet.GetComponent<BulletController> ().SetupBullet (m_nDamageAttack);
		// Monster FX rides on at most one bullet per Delay seconds.
		if (m_fMonsterFXCounter < Time.time && m_bHasMonsterFX) {
			goBullet.GetComponent<BulletController> ().SetupMonsterFX (m_dbMonsterFX);
			m_fMonsterFXCounter = Time.time + m_dbMonsterFX.Delay;
		}
		goBullet.tag = "EnemyBullet";
		float fRadian;
		float fVelocity;
		if (m_fPositionY > 0) {
			fRadian = 0;
			fRadian = Mathf.Deg2Rad * fRadian;
			//Calculate bullet velocity
			float fDistanceY = transform.Find ("Weapon").transform.position.y - m_goCharacter.transform.position.y;
			fVelocity = Mathf.Abs (m_fDistanceFromGun * Mathf.Sqrt ( Mathf.Abs (goBullet.GetComponent<Rigidbody2D> ().gravityScale * (Physics2D.gravity.y) / fDistanceY / 2)));
		} else {
			// A ground enemy lobs at 60°, using the range formula R = v² sin(2θ) / g solved for v.
			fRadian = 60f;
			fRadian = Mathf.Deg2Rad * fRadian;
			//Calculate bullet velocity
			fVelocity = Mathf.Sqrt (Mathf.Abs (m_fDistanceFromGun * goBullet.GetComponent<Rigidbody2D> ().gravityScale * (Physics2D.gravity.y) / Mathf.Sin (2 * fRadian)));
		}
		Vector2 v2BulletVelocity = new Vector2 (m_nFaceDirection * fVelocity * Mathf.Cos (fRadian), fVelocity * Mathf.Sin (fRadian));
		goBullet.GetComponent<Rigidbody2D> ().velocity = v2BulletVelocity;
	}


	public void JumpBack() {
	}
	public void JumpForward() {
	}
	public void EndJump() {
	}
	public void EndAttack() {
		// The cooldown starts when the attack animation ends, not when it begins.
		m_fTimeForNextAttack = Time.time + m_fDelayAttack;
	}
	public void BeginSlide() {
		// Dashes at 40 units per second in the facing direction, passing through the player and
		// its shield layer; StopSlide halts it and EndSlide restores the Enemy layer.
		m_bSliding = true;
		m_rb2dBody.bodyType = RigidbodyType2D.Kinematic;
		gameObject.layer = LayerMask.NameToLayer ("ThroughPlayer");
		transform.Find ("Shield").gameObject.layer = LayerMask.NameToLayer ("ThroughPlayer");
		m_rb2dBody.velocity = new Vector3 (m_nFaceDirection * 40, 0f, 0f);
	}
	public void StopSlide() {
		m_rb2dBody.velocity = Vector3.zero;
	}
	public void EndSlide() {
		gameObject.layer = LayerMask.NameToLayer ("Enemy");
		transform.Find ("Shield").gameObject.layer = LayerMask.NameToLayer ("Enemy");
		m_bSliding = false;
	}
	//Xử lí máu khi bị bắn
	public void DealDamage(GameObject p_goDestination) {

		// Monster FX is applied only to the player, with direction true when the enemy is left of
		// the player; supporters take plain damage.
		if (p_goDestination.GetComponent<MCController> () != null) {
			p_goDestination.GetComponent<MCController> ().TakeDamage (m_nDamageAttack);
			//bullet fx
			if (m_bHasMonsterFX && m_fMonsterFXCounter < Time.time) {
				float fDistanceX = gameObject.transform.position.x - m_goCharacter.transform.position.x;
				bool bDirection = (fDistanceX < 0) ? true : false;
				p_goDestination.GetComponent<MCController> ().TakeMonsterFX (m_dbMonsterFX, bDirection);
				m_fMonsterFXCounter = Time.time + m_dbMonsterFX.Delay;
			}
		}
		if (p_goDestination.GetComponent<SupporterMachineGunController> () != null) {
			p_goDestination.GetComponent<SupporterMachineGunController> ().TakeDamage (m_nDamageAttack);
		}
		if (p_goDestination.GetComponent<SupporterWallController> () != null) {
			p_goDestination.GetComponent<SupporterWallController> ().TakeDamage (m_nDamageAttack);
		}
	}
	public void TakeDamage(float p_fDamage) {
		// HP may go below zero here; FixedUpdate clamps it. A hit delays movement by 1 s and
		// restarts the attack cooldown.
		if (!m_bIsDead) {
			m_fCurrentHP -= p_fDamage;
			m_bGotHit = true;
			m_fTimeForNextMove = Time.time + 1f;
			m_fTimeForNextAttack = Time.time + m_fDelayAttack;
		}
	}
	void Die(bool p_bIsKilled) {
		m_bIsDead = true;
		// False for contact attackers that die on touch: no kill, sound or drop.
		if (p_bIsKilled) {
			//Mission info update
			IncreaseKillCount ();
			//Make sound die
			m_goAudioController.GetComponent<EnemySoundController>().PlaySoundDie();
			// Detached so the death sound keeps playing after the enemy is destroyed; removed
			// after 1 s.
			m_goAudioController.transform.parent = null;
			Destroy (m_goAudioController, 1f);
			//Choose item and create GameObject item
			if (UnityEngine.Random.Range (0f, 1f) <= m_fDropRate) {
				// m_fDropRate is a fraction: 0.3 drops on 30% of kills.
				DropItem ();
			}
		}
		if (m_nTypeMonster == 1) {
			// A boss stays in the scene to play its death animation until DestroyMonster is
			// called; other enemies are replaced by the explosion at once.
			m_animator.SetTrigger ("tDie");
		} else {
			GameObject goExplosion = Instantiate (g_goExplosion, transform.position, Quaternion.identity);
			g_fMonsterSize *= 2;
			goExplosion.transform.localScale = new Vector3 (g_fMonsterSize, g_fMonsterSize, 1f);
			goExplosion.GetComponent<MonsterDieFX>().SetupMonsterDieFX (m_fPositionY == 0 ? true : false);
			Destroy (gameObject);
		}
	}
	public void DestroyMonster() {
		Destroy (gameObject);
	}
	//Barie function
	public void TakeAmmoFX() {
		// A new effect starts only when none is active; hits during an effect do not extend it.
		if (m_bAffectByAmmoFX == false) {
			m_bAffectByAmmoFX = true;
			m_fAffectByAmmoFXCounter = Time.time + ThroughSceneVariables.g_dbAmmoFXDb.Duration;

			//Animation Spine
			GameObject.Find("Crit").GetComponent<Spine.Unity.SkeletonAnimation>().timeScale = 1f;
			GameObject.Find("Crit").GetComponent<Spine.Unity.SkeletonAnimation>().state.SetAnimation(0, "crit", false);
		}
	}
	void HandleAmmoFX() {
		// Clearing all flags on expiry lets the next TakeAmmoFX start fresh visuals.
		if (m_fAffectByAmmoFXCounter < Time.time) {
			m_bIsSlowed = false;
			m_bIsHarrased = false;
			m_bIsStuned = false;
			m_bAffectByAmmoFX = false;
		}
		if (m_bAffectByAmmoFX) {
			//Slow
			if (ThroughSceneVariables.g_dbAmmoFXDb.Slow > 0) {
				// Slow 30 sets animator speed 0.7, and movement speed 100 becomes 70.
				if (!m_bIsSlowed) {
					GameObject goSlow = Instantiate (g_goSlow, transform.Find("Effect").transform.position, Quaternion.identity, transform.Find("Effect"));
					Destroy (goSlow, (float)ThroughSceneVariables.g_dbAmmoFXDb.Duration);
					m_animator.speed = 1f - ThroughSceneVariables.g_dbAmmoFXDb.Slow / 100f;
					m_nCurrentMovementSpeed = (int)((float)m_nMovementSpeed * m_animator.speed);
					m_bIsSlowed = true;
				}

			}
			if (ThroughSceneVariables.g_dbAmmoFXDb.Harras > 0) {
				if (!m_bIsHarrased) {
					GameObject goHarras = Instantiate (g_goHarras, transform.Find("Effect").transform.position, Quaternion.identity, transform.Find("Effect"));
					Destroy (goHarras, (float)ThroughSceneVariables.g_dbAmmoFXDb.Duration);
					m_bIsHarrased = true;
				} else {
					// The first step spawns the visual; each later step drains Harras HP per
					// second.
					m_fCurrentHP -= (float)(ThroughSceneVariables.g_dbAmmoFXDb.Harras) * Time.deltaTime;
				}
			}
			if (ThroughSceneVariables.g_dbAmmoFXDb.Stun > 0) {
				if (!m_bIsStuned) {
					GameObject goStun = Instantiate (g_goStun, transform.Find("Effect").transform.position, Quaternion.identity, transform.Find("Effect"));
					Destroy (goStun, (float)ThroughSceneVariables.g_dbAmmoFXDb.Duration);
					m_bIsStuned = true;
				}

			}
		} else {
			// Restored every step while unaffected, undoing any slow.
			m_animator.speed = 1f;
			m_nCurrentMovementSpeed = m_nMovementSpeed;
		}
	}
	//Nếu enemy chạm vào character khi tấn công cận chiến thì sẽ diediediede
	void OnTriggerEnter2D(Collider2D p_colCollider) {
		// A contact attacker (range zero) hits the player once and then removes itself with no
		// kill credit.
		if (p_colCollider.gameObject.CompareTag ("Player") && m_fRangerAttack == 0 && !p_colCollider.gameObject.GetComponent<MCController>().m_bIsDead && !m_bIsDead) {
			DealDamage (p_colCollider.gameObject);
			Die (false);
		}
	}
	void DropItem() {
		GameObject[] arItemPool = GameObject.Find ("ItemPool").GetComponent<ItemPoolController> ().g_goItemPool;
		//Mission need
		if (ThroughSceneVariables.g_dbMissionDb.IDMission == 4 && UnityEngine.Random.Range (0f, 1f) < 0.5f) {
			// In mission 4, half of the drops add one extra item from pool slot 5.
			GameObject goItem = Instantiate (arItemPool [5], transform.Find("Weapon").position, Quaternion.identity);
			goItem.GetComponent<Rigidbody2D> ().velocity = new Vector2 (UnityEngine.Random.Range (-2f, 2f), UnityEngine.Random.Range (4f, 7f));
			Destroy (goItem, UnityEngine.Random.Range (3f, 10f));
		}
		foreach (DropPack oDropPack in m_arDropList) {
			// Rate is a percent: the integer roll is 0 to 99, so Rate 25 drops 25% of the time.
			if(UnityEngine.Random.Range (0, 100) < oDropPack.Rate) {
				// Item ID 12 is gold: it adds Count to the player's and the collected gold and spawns
				// one labelled pickup. Other IDs spawn Count copies at pool index ID minus 12.
				if (oDropPack.IDItem == 12) {
					ThroughSceneVariables.g_nGold += oDropPack.Count;
					ThroughSceneVariables.g_nGoldCollect += oDropPack.Count;
					GameObject goItem = Instantiate(arItemPool[oDropPack.IDItem - 12], transform.Find("Weapon").position, Quaternion.identity);
					goItem.transform.Find("Canvas").Find("Value").GetComponent<Text> ().text = "+" + oDropPack.Count.ToString();
					goItem.GetComponent<Rigidbody2D> ().velocity = Vector2.up * UnityEngine.Random.Range (5f, 7f);
					continue;
				}
				for (int k = 0; k < oDropPack.Count; k++) {
					// Each copy flies off randomly and disappears after 3 to 10 s.
					GameObject goItem = Instantiate(arItemPool[oDropPack.IDItem - 12], transform.Find("Weapon").position, Quaternion.identity);
					goItem.GetComponent<Rigidbody2D> ().velocity = new Vector2 (UnityEngine.Random.Range (-2f, 2f), UnityEngine.Random.Range (4f, 7f));
					Destroy (goItem, UnityEngine.Random.Range (3f, 10f));
				}
			}
		}
	}
	void IncreaseKillCount() {
		GameObject.Find ("Mission").GetComponent<LoadMissionController> ().g_nKillCount++;
		GameObject.Find ("Mission").GetComponent<LoadMissionController> ().MakeCombo ();
	}

	public void PlaySoundDie() {
		m_goAudioController.GetComponent<EnemySoundController> ().PlaySoundDie ();
	}

	void OnCollisionEnter2D(Collision2D p_colCollision) {
		if (p_colCollision.gameObject.CompareTag ("Ground")) {
			// Nothing in this file clears the flag, so it stays true after the first ground
			// contact.
			m_bIsGrounded = true;
		}
	}

}
