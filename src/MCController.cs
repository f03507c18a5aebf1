/*
 * Drives a player vehicle in a 2D Unity scene. Start reads skill, item, inventory and vehicle
 * records from the "Database" object, derives base stats and finds optional UI objects by name.
 * Update turns keyboard input into moves, skill casts and a charge-then-release shot. FixedUpdate
 * grows shot power, drives the body, and ticks the skills, the item cooldown and the
 * health-over-time effects. Most timers are absolute Time.time deadlines checked every frame,
 * while Invoke schedules the methods that undo slows, harass and item buffs. Base stats stay fixed
 * after loading; only the "current" copies are changed by effects and put back to base.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class MCController : MonoBehaviour
{
	private Rigidbody2D m_rb2dBody;

	private GameObject m_goAudioController;

	private Animator m_animatorMC;
	private Animator m_animatorGun;
	private Animator m_animatorSaw;

	// MC Properties
	private bool m_bPropertiesLoaded;
	public int m_nID;
	/// <summary>
	/// Base damage from LoadProperties, and the value RemoveItemEffect restores m_fCurrentDamage
	/// to.
	/// </summary>
	public float g_fDamage;
	public int g_nMaxHP;
	private float m_fMovementSpeed;
	private float m_fArmor;
	/// <summary>
	/// Power needed for a full charge. FixedUpdate clamps m_fCurrentPower to this value, and Update
	/// divides by it to fill the power bar.
	/// </summary>
	private float m_fPowerFull;
	/// <summary>
	/// Charge rate per second. HoldPower copies it into m_fPowerPerSecond, which starts the
	/// charging.
	/// </summary>
	private float m_fPowerHold;
	// Skill
	private SkillDb m_dbSkillDamage;
	private SkillDb m_dbSkillSpeed;
	private SkillDb m_dbSkillArmor;
	// Item
	private bool m_bHasItem;
	/// <summary>
	/// Equipped item record. It is set only when the equipped ID also has inventory Count above
	/// zero.
	/// </summary>
	private ItemDb m_dbItem;

	public bool m_bIsDead;
	/*
	 *	g_nFaceDirection
	 *	-1 - Left
	 *	1 - Right
	 */
	public int g_nFaceDirection;
	/*
	 *	m_nMoveDirection
	 *	-1 - Left
	 *	0 - Stop
	 *	1 - Right
	 */
	private int m_nMoveDirection;
	/// <summary>
	/// The "current" stats below are what bullets, hits and movement use. Skills, items and monster
	/// effects change them, and the Remove methods set them back from the base fields.
	/// </summary>
	private float m_fCurrentDamage;
	public float g_fCurrentHP;
	public float g_fCurrentShield;
	private float m_fCurrentArmor;
	private float m_fCurrentMovementSpeed;
	private float m_fCurrentPower;
	private float m_fPowerPerSecond;
	private float m_fAmmoFXCounter;
	/// <summary>
	/// Cooldown and duration counters hold absolute Time.time deadlines, not remaining seconds. A
	/// value of 0 means the deadline has already passed, so every skill is ready at start.
	/// </summary>
	private float m_fSkillDamageCooldownCounter;
	private float m_fSkillDamageDurationCounter;
	private float m_fSkillSpeedCooldownCounter;
	private float m_fSkillSpeedDurationCounter;
	private float m_fSkillArmorCooldownCounter;
	private float m_fSkillArmorDurationCounter;
	private float m_fItemCooldownCounter;
	// Skill Damage - Bullet Rain - status
	private int m_nBulletOnRainTurn;
	private float m_fBulletRainCounter;
	/// <summary>
	/// Seconds between volleys. While the damage skill has at least this much time left,
	/// UpdateSkillDamage keeps firing volleys.
	/// </summary>
	private float m_fBulletRainCycle;
	// Monster FX
	private float m_fAffectBySlowFXCounter;
	private float m_fAffectByKnockFXCounter;
	private float m_fAffectByHarrasFXCounter;
	/// <summary>
	/// Harass damage per second, applied by HandleEffectOnHealth until RemoveHarras clears it.
	/// </summary>
	private float m_fHarras;
	// Item Effect
	private float m_fHeal;

	private GameObject g_goButtonAttack;

	private GameObject g_goPowerBar;
	private GameObject g_goPowerLight;

	private GameObject g_goIconSkillDamage;
	private GameObject g_goIconSkillSpeed;
	private GameObject g_goIconSkillArmor;
	private GameObject g_goIconItem;

	private GameObject g_goNotificationList;
	public Sprite g_goIconFXSlow;
	public Sprite g_goIconFXBlink;
	public Sprite g_goIconFXHarras;

	public GameObject g_goExplosion;
	public GameObject g_goBullet;
	public GameObject g_goIconNotification;
	public GameObject[] g_arSupporters;

	// Use this for initialization
	void Start ()
	{
		///////////////////////////////////
		/// Skill
		GameObject goDatabase = GameObject.Find("Database");
		// If a record matches more than one test, it fills more than one skill slot. When several
		// records match the same test, the last one in the list wins.
		if (goDatabase.GetComponent<SkillDbLoader>())
		{
			SkillDb[] arSkillDb = goDatabase.GetComponent<SkillDbLoader>().m_oSkillDbList.SkillDbList;
			foreach (SkillDb skillDb in arSkillDb)
			{
				if (skillDb.DamageHit > 0) {
					m_dbSkillDamage = skillDb;
				}
				if (skillDb.ArmorUp > 0) {
					m_dbSkillArmor = skillDb;
				}
				if (skillDb.SpeedUp > 0) {
					m_dbSkillSpeed = skillDb;
				}
			}
		}
		///////////////////////////////////
		/// Item
		if (goDatabase.GetComponent<ItemDbLoader>())
		{
			// The guard only checks for ItemDbLoader, but this line also needs an
			// InventoryDbLoader on the same object.
			InventoryDb[] arInventoryDb = goDatabase.GetComponent<InventoryDbLoader>().m_oInventoryDbList.InventoryDbList;
			ItemDb[] arItemDbList = goDatabase.GetComponent<ItemDbLoader>().m_oItemDbList.ItemDbList;
			m_bHasItem = false;
			foreach (ItemDb itemDb in arItemDbList)
			{
				if (itemDb.IDItem == ThroughSceneVariables.g_nIDItemEquiped)
				{
					foreach (InventoryDb invDb in arInventoryDb)
					{
						if (invDb.IDItem == itemDb.IDItem && invDb.Count > 0)
						{
							m_dbItem = itemDb;
							m_bHasItem = true;
						}
					}
				}
			}
		}

		///////////////////////////////////
		/// MC Properties
		m_bPropertiesLoaded = false;
		MCDb[] arMCDb = goDatabase.GetComponent<MCDbLoader>().m_oMCDbList.MCDbList;
		// Item
		ItemDb[] arItemDb = goDatabase.GetComponent<ItemDbLoader>().m_oItemDbList.ItemDbList;
		// Default records stand in for any item type the list lacks. The last record of types 1, 2
		// and 3 becomes the gun, shield and wheel upgrade.
		ItemDb i_itemGun = new ItemDb();
		ItemDb i_itemShield = new ItemDb();
		ItemDb i_itemWheel = new ItemDb();
		foreach (ItemDb oItemDb in arItemDb)
		{
			if (oItemDb.TypeItem == 1) {
				i_itemGun = oItemDb;
			}
			if (oItemDb.TypeItem == 2) {
				i_itemShield = oItemDb;
			}
			if (oItemDb.TypeItem == 3) {
				i_itemWheel = oItemDb;
			}
		}
		// If no record matches m_nID, LoadProperties never runs. m_bPropertiesLoaded then stays
		// false and Update and FixedUpdate do nothing.
		foreach (MCDb oMCDb in arMCDb)
		{
			if (m_nID == oMCDb.IDMC) {
				LoadProperties(oMCDb, i_itemGun, i_itemShield, i_itemWheel);
			}
		}

		/////////////////////////////////
		/// MC Status
		m_bIsDead = false;

		////////////////////////////////
		/// Component
		m_rb2dBody = this.gameObject.GetComponent<Rigidbody2D>();
	
		m_animatorMC = this.gameObject.GetComponent<Animator>();
		m_animatorGun = this.transform.Find("Gun").GetComponent<Animator>();
		// The Saw child is optional. Every later Saw access checks for it again first.
		if (this.transform.Find("Saw")) {
			m_animatorSaw = this.transform.Find("Saw").GetComponent<Animator>();
		}

		m_goAudioController = this.gameObject.transform.Find("AudioController").gameObject;

		///////////////////////////////////
		/// Game Object
		if (GameObject.Find("PowerBar")) {
			// The UI objects are optional. Skill and road updates in FixedUpdate run only when the
			// PowerBar exists.
			g_goPowerBar = GameObject.Find("PowerBar").gameObject;
		}
		if (GameObject.Find("PowerLight")) {
			g_goPowerLight = GameObject.Find("PowerLight").gameObject;
		}
		if (GameObject.Find("Attack")) {
			g_goButtonAttack = GameObject.Find("Attack").gameObject;
		}
		if (GameObject.Find("NotificationList")) {
			g_goNotificationList = GameObject.Find("NotificationList").gameObject;
		}
		if (GameObject.Find("SkillDamage")) {
			g_goIconSkillDamage = GameObject.Find("SkillDamage").gameObject;
		}
		if (GameObject.Find("SkillSpeed")) {
			g_goIconSkillSpeed = GameObject.Find("SkillSpeed").gameObject;
		}
		if (GameObject.Find("SkillArmor")) {
			g_goIconSkillArmor = GameObject.Find("SkillArmor").gameObject;
		}
		if (GameObject.Find("ItemSupport")) {
			g_goIconItem = GameObject.Find("ItemSupport").gameObject;
		}

		///////////////////////////////////
		m_fPowerFull = ThroughSceneVariables.g_fPowerFull;
		m_fPowerHold = ThroughSceneVariables.g_fPowerHold;
		g_nFaceDirection = 1;
		m_nMoveDirection = 0;
		m_fCurrentPower = 0;
		m_fPowerPerSecond = 0;
		m_fAmmoFXCounter = 0;
		m_fSkillDamageCooldownCounter = 0;
		m_fSkillDamageDurationCounter = 0;
		m_fSkillSpeedCooldownCounter = 0;
		m_fSkillSpeedDurationCounter = 0;
		m_fSkillArmorCooldownCounter = 0;
		m_fSkillArmorDurationCounter = 0;
		m_fItemCooldownCounter = 0;
		// Skill Damage - Bullet Rain - status
		m_nBulletOnRainTurn = 8;
		m_fBulletRainCycle = 0.5f;
		m_fBulletRainCounter = 0;
		// Monster FX
		m_fAffectBySlowFXCounter = 0;
		m_fAffectByKnockFXCounter = 0;
		m_fAffectByHarrasFXCounter = 0;
		m_fHarras = 0;
		// Item Effect
		m_fHeal = 0;
	}

	/// <summary>
	/// Each stat is the vehicle value plus the item value plus the item value scaled by fEnhance.
	/// fEnhance is compounded once per UpLevel. Example: UpLevel 2 with UpIncrease 10 gives 1.1 ×
	/// 1.1 = 1.21. With vehicle Damage 20 and gun Damage 10, damage is 20 + 10 + 12.1 = 42.1. At
	/// UpLevel 0 the item adds twice its own value.
	/// </summary>
	private void LoadProperties(MCDb p_oMC, ItemDb p_oItemGun, ItemDb p_oItemShield, ItemDb p_oItemWheel)
	{
		float fEnhance = 1;
		// Upgrade Damage
		for (int idx = 0; idx < p_oItemGun.UpLevel; idx ++) {
			fEnhance = fEnhance * (1 + ((float)p_oItemGun.UpIncrease / 100));
		}
		g_fDamage = p_oMC.Damage + p_oItemGun.Damage + (p_oItemGun.Damage * fEnhance);
		m_fCurrentDamage = g_fDamage;

		g_nMaxHP = p_oMC.HP;
		g_fCurrentHP = g_nMaxHP;
		g_fCurrentShield = 0;

		fEnhance = 1;
		// Upgrade Armor
		for (int idx = 0; idx < p_oItemShield.UpLevel; idx ++) {
			fEnhance = fEnhance * (1 + ((float)p_oItemShield.UpIncrease / 100));
		}
		m_fArmor = p_oMC.Armor + p_oItemShield.Armor + (p_oItemShield.Armor * fEnhance);
		m_fCurrentArmor = m_fArmor;

		fEnhance = 1;
		// Upgrade Speed
		for (int idx = 0; idx < p_oItemWheel.UpLevel; idx ++) {
			fEnhance = fEnhance * (1 + ((float)p_oItemWheel.UpIncrease / 100));
		}
		m_fMovementSpeed = p_oMC.Speed + p_oItemWheel.Speed + (p_oItemWheel.Speed * fEnhance);
		m_fCurrentMovementSpeed = m_fMovementSpeed;

		// This flag is set last, so the per-frame methods run only once all the stats exist.
		m_bPropertiesLoaded = true;
	}
	
	// Update is called once per frame, handle the input
	void Update ()
	{
		if (!m_bPropertiesLoaded) {
			return;
		}

		// If die - Don't update anything
		if (m_bIsDead) {
			return;
		}

		///////////////////////////////////
		/// Power bar
		if (g_goPowerBar) {
			// Fill goes from 0 to 1. Example: power 5 with full power 10 gives 0.5.
			g_goPowerBar.GetComponent<Image>().fillAmount = m_fCurrentPower / m_fPowerFull;
		}

		// Releasing either A or D calls Move(0), so releasing one key while the other is held
		// stops the vehicle.
		if (Input.GetKeyDown (KeyCode.A)) {
			Move(-1);
		}
		if (Input.GetKeyUp (KeyCode.A)) {
			Move(0);
		}
		if (Input.GetKeyDown (KeyCode.D)) {
			Move(1);
		}
		if (Input.GetKeyUp (KeyCode.D)) {
			Move(0);
		}

		// Each skill key fires on release, and only once its cooldown deadline has passed.
		if (Input.GetKeyUp(KeyCode.I) && m_fSkillDamageCooldownCounter <= Time.time) {
			SkillDamage();
		}
		if (Input.GetKeyUp(KeyCode.O) && m_fSkillSpeedCooldownCounter <= Time.time) {
			SkillSpeed();
		}
		if (Input.GetKeyUp(KeyCode.P) && m_fSkillArmorCooldownCounter <= Time.time) {
			SkillArmor();
		}

		// Pressing Space starts charging; releasing it fires with whatever power has built up.
		if (Input.GetKeyDown(KeyCode.Space)) {
			HoldPower();
		}
		if (Input.GetKeyUp(KeyCode.Space)) {
			Attack(false);
		}
	}

	void FixedUpdate()
	{
		if (!m_bPropertiesLoaded) {
			return;
		}

		// If die - Stop moving
		if (m_bIsDead) {
			m_rb2dBody.velocity = Vector2.zero;
		} else {
			// Power grows only after HoldPower sets a rate, then clamps at m_fPowerFull. The
			// full-power light shows once power is full and is hidden while charging.
			if (m_fCurrentPower < m_fPowerFull) {
				// The rate stays 0 until HoldPower sets it, and Attack sets it back to 0.
				m_fCurrentPower += m_fPowerPerSecond * Time.deltaTime;
				if (g_goPowerLight) {
					g_goPowerLight.transform.localScale = new Vector2(0, 0);
				}
			}
			if (m_fCurrentPower >= m_fPowerFull) {
				m_fCurrentPower = m_fPowerFull;
				if (g_goPowerLight) {
					g_goPowerLight.transform.localScale = new Vector2(1, 1);
				}
			}

			// Horizontal drive applies only when the body is not rising faster than 0.1. In that
			// case vertical velocity is set to 0, including downward motion. While the body rises,
			// the horizontal speed is zeroed and the vertical speed is kept.
			if (m_rb2dBody.velocity.y <= 0.1f) {
				// Speed is multiplied by the fixed time step. Example: speed 500 with a 0.02 step
				// gives 10 units per second.
				m_rb2dBody.velocity = new Vector2(m_nMoveDirection * m_fCurrentMovementSpeed * Time.deltaTime, 0);
			} else {
				m_rb2dBody.velocity = new Vector2(0, m_rb2dBody.velocity.y);
			}

			if (g_goPowerBar) {
				UpdateRoadCount();

				// Update Skill
				UpdateSkill();
			}

			// Health effects run only while alive.
			HandleEffectOnHealth();
		}
	}

	public void Move(int p_nDirection) {
		// -1 - Move Left
		// 0 - Stop
		// 1 - Move Right
		if (p_nDirection != 0) {
			// If it's not keep moving in same direction -> Change direction
			if (m_nMoveDirection == 0) {
				m_nMoveDirection = p_nDirection;
				if (g_nFaceDirection != p_nDirection) {
					g_nFaceDirection = p_nDirection;
					Vector3 scaleChar = transform.localScale;
					scaleChar.x = Mathf.Abs(scaleChar.x) * g_nFaceDirection;
					transform.localScale = scaleChar;
				}
			}

			m_animatorMC.SetBool("bIsMoving", true);
			m_animatorGun.SetBool("bIsMoving", true);
			if (this.transform.Find("Saw")) {
				m_animatorSaw.SetBool("bIsMoving", true);
			}
		}
		else {
			// Any stop clears the direction, so the next key press can set a new one.
			m_nMoveDirection = p_nDirection;

			m_animatorMC.SetBool("bIsMoving", false);
			m_animatorGun.SetBool("bIsMoving", false);
			if (this.transform.Find("Saw")) {
				m_animatorSaw.SetBool("bIsMoving", false);
			}
		}
	}

	public void HoldPower() {
		m_animatorGun.SetBool("bIsHolding", true);
		// Charging starts here. FixedUpdate adds m_fPowerHold × deltaTime each step until full.
		m_fPowerPerSecond = m_fPowerHold;
	}
	
	public void Attack(bool p_bSkill) {
		if (m_bIsDead) {
			return;
		}

		// The bullet spawns at the Gun/BulletPoint child. It first gets the current damage, which
		// the skill branch below replaces.
		GameObject goAttackObject = Instantiate(g_goBullet, this.transform.Find("Gun").Find("BulletPoint").transform.position, Quaternion.identity);
		goAttackObject.GetComponent<BulletController>().SetupBullet(m_fCurrentDamage);

		bool bIsAmmoFX = false;
		// Ammo effects come with their own cooldown. Only a normal shot restarts it and plays the
		// effect sounds. A skill bullet passes this check while it is open but leaves it open, so
		// later rain bullets also carry the effect.
		if (m_fAmmoFXCounter < Time.time) {
			goAttackObject.GetComponent<BulletController>().EnableAmmoFX();

			if (!p_bSkill) {
				if (ThroughSceneVariables.g_dbAmmoFXDb.Cooldown > 0) {
					m_fAmmoFXCounter = Time.time + ThroughSceneVariables.g_dbAmmoFXDb.Cooldown;
				}

				if (ThroughSceneVariables.g_dbAmmoFXDb.Slow > 0) {
					m_goAudioController.GetComponent<MCSoundController>().PlaySoundAmmoSlow();
				}
				if (ThroughSceneVariables.g_dbAmmoFXDb.Harras > 0) {
					m_goAudioController.GetComponent<MCSoundController>().PlaySoundAmmoHarras();
				}
				if (ThroughSceneVariables.g_dbAmmoFXDb.Stun > 0) {
					m_goAudioController.GetComponent<MCSoundController>().PlaySoundAmmoStun();
				}
				if (ThroughSceneVariables.g_dbAmmoFXDb.TimeLife > 0) {
					m_goAudioController.GetComponent<MCSoundController>().PlaySoundAmmoDefault();
				}
			}

			bIsAmmoFX = true;
		}

		if (p_bSkill) {
			float fEnhance = 1;
			// Upgrade Damage
			for (int idx = 1; idx <= m_dbSkillDamage.UpLevel; idx ++) {
				fEnhance = fEnhance * (1 + ((float)m_dbSkillDamage.UpIncrease / 100));
			}
			goAttackObject.GetComponent<BulletController>().SetupBullet((int)((float)m_dbSkillDamage.DamageHit * fEnhance));
			goAttackObject.GetComponent<BulletController>().EnableAmmoFX();
		}
		else {
			if (!bIsAmmoFX) {
				m_goAudioController.GetComponent<MCSoundController>().PlaySoundShoot();
			}
		}

		goAttackObject.tag = "PlayerBullet";
		float fAngle = 60;
		fAngle = (Mathf.PI / 180) * fAngle;
		// Power acts as the target range. Flat-ground range is v²·sin(2θ)/g, so v = √(R·g/sin 2θ).
		// Example: power 10, gravityScale 1 and g −9.81 at 60° give v ≈ 10.64, so vx ≈ ±5.32 and
		// vy ≈ 9.22.
		float fSpeed = Mathf.Sqrt (Mathf.Abs (m_fCurrentPower * goAttackObject.GetComponent<Rigidbody2D> ().gravityScale * Physics2D.gravity.y / (Mathf.Sin (2 * fAngle))));
		Vector2 v2VClocity = new Vector2 (g_nFaceDirection * (fSpeed * Mathf.Cos (fAngle)), fSpeed * Mathf.Sin (fAngle));
		// The vehicle's own velocity is added, so the shot keeps its momentum. The landing point
		// then drifts from the power-based range.
		v2VClocity = v2VClocity + m_rb2dBody.velocity;
		goAttackObject.GetComponent<Rigidbody2D>().velocity = v2VClocity;

		// Every shot empties the charge and stops charging, including each bullet of a rain
		// volley.
		m_fCurrentPower = 0;
		m_fPowerPerSecond = 0;

		m_animatorGun.SetBool("bIsHolding", false);
		m_animatorGun.SetTrigger("tFire");
	}

	public void TakeDamage(float p_fDamage) {
		if (!m_bIsDead) {
			// Armor subtracts a flat amount per hit, floored at 0. Example: hit 12 with armor 5
			// takes 7.
			p_fDamage -= m_fCurrentArmor;
			if (p_fDamage < 0) {
				p_fDamage = 0;
			}

			// While any shield remains, it takes the whole hit, and HP is left untouched even if
			// the shield goes below zero. No hit sound plays in that case.
			if (g_fCurrentShield > 0) {
				g_fCurrentShield -= p_fDamage;
			} else {
				g_fCurrentHP -= p_fDamage;

				m_goAudioController.GetComponent<MCSoundController>().PlaySoundGetHit();

				if (g_fCurrentHP <= 0) {
					g_fCurrentHP = 0;
					m_bIsDead = true;

					Die();
				}
			}
		}
	}

	/// <summary>
	/// Each effect has its own deadline. A repeat effect that arrives while one is active is
	/// ignored, not extended. All effects use the same Duration from the record.
	/// </summary>
	public void TakeMonsterFX(MonsterFXDb p_dbMonsterFX, bool p_bFromLeft) {
		if (p_dbMonsterFX == null) {
			return;
		}

		// Slow
		if (p_dbMonsterFX.Slow > 0 && m_fAffectBySlowFXCounter < Time.time) {
			m_fAffectBySlowFXCounter = Time.time + p_dbMonsterFX.Duration;
			AddNotification(g_goIconFXSlow, p_dbMonsterFX.Duration);

			// The slow is a percentage of base speed. Example: Slow 30 on speed 500 gives 350. It
			// replaces the current speed, so an active speed boost is overwritten until the next
			// skill tick.
			m_fCurrentMovementSpeed = m_fMovementSpeed * (1 - ((float)p_dbMonsterFX.Slow / 100));
			Invoke("RemoveSlow", p_dbMonsterFX.Duration);
		}

		if (p_dbMonsterFX.Knock > 0 && m_fAffectByKnockFXCounter < Time.time) {
			m_fAffectByKnockFXCounter = Time.time + p_dbMonsterFX.Duration;

			// The knock pushes left by default and right when the hit comes from the left. The
			// force is fixed and does not scale with Knock.
			float fDiffForce = -10000;
			if (p_bFromLeft) {
				fDiffForce = Mathf.Abs(fDiffForce);
			}
			m_rb2dBody.AddForce(new Vector2(fDiffForce, 0));
		}
		if (p_dbMonsterFX.Harras > 0 && m_fAffectByHarrasFXCounter < Time.time) {
			m_fAffectByHarrasFXCounter = Time.time + p_dbMonsterFX.Duration;
			AddNotification(g_goIconFXHarras, p_dbMonsterFX.Duration);

			m_fHarras = p_dbMonsterFX.Harras;
			Invoke("RemoveHarras", p_dbMonsterFX.Duration);
		}
	}

	private void AddNotification(Sprite p_spIcon, float p_fDuration) {
		// The icon is parented to the NotificationList. The icon's own controller handles how long
		// it is shown.
		GameObject goNotification = Instantiate(g_goIconNotification, Vector3.zero, Quaternion.identity, g_goNotificationList.transform) as GameObject;
		goNotification.GetComponent<IconNotificationController>().SetSprite(p_spIcon);
		goNotification.GetComponent<IconNotificationController>().SetDuration(p_fDuration);
	}

	private void RemoveSlow() {
		m_fCurrentMovementSpeed = m_fMovementSpeed;
	}

	private void RemoveBlink() {
		transform.Find("Canvas").Find("Blink").gameObject.SetActive(false);
	}

	private void RemoveHarras() {
		m_fHarras = 0;
	}

	/// <summary>
	/// Every current stat goes back to base. This also cancels any slow still active, although the
	/// speed and armor skills reapply their values on the next tick.
	/// </summary>
	private void RemoveItemEffect() {
		m_fHeal = 0;
		m_fCurrentDamage = g_fDamage;
		m_fCurrentArmor = m_fArmor;
		m_fCurrentMovementSpeed = m_fMovementSpeed;
	}

	private void HandleEffectOnHealth() {
		if (m_fHarras > 0) {
			// Harass is damage per second; at 0 HP it kills the vehicle as a hit does.
			g_fCurrentHP -= m_fHarras * Time.deltaTime;
			if (g_fCurrentHP <= 0) {
				g_fCurrentHP = 0;
				Die();
			}
		}
		if (m_fHeal > 0) {
			// The heal is per second and capped at max HP. Example: RegenHp 10 on 200 max HP heals
			// 20 HP per second for the item duration.
			g_fCurrentHP += m_fHeal * Time.deltaTime;
			if (g_fCurrentHP > g_nMaxHP) {
				g_fCurrentHP = g_nMaxHP;
			}
		}
	}

	/// <summary>
	/// Die hides the Gun, the Wheels and the optional Saw, and clears movement. FixedUpdate then
	/// holds the body still and Update ignores input until RebornCompleted.
	/// </summary>
	private void Die() {
		m_bIsDead = true;
		m_animatorMC.SetBool("bIsDead", true);
		this.transform.Find("Gun").gameObject.SetActive(false);
		this.transform.Find("Wheels").gameObject.SetActive(false);
		if (this.transform.Find("Saw")) {
			this.transform.Find("Saw").gameObject.SetActive(false);
		}

		m_nMoveDirection = 0;

		m_goAudioController.GetComponent<MCSoundController>().PlaySoundDie();
	}

	private void UpdateRoadCount() {
		if (GameObject.Find("Mission"))
		{
			// Writes the vehicle's x offset from its parent into the mission's road counter.
			GameObject.Find("Mission").GetComponent<LoadMissionController>().g_fRoadCount = this.transform.position.x - this.transform.parent.transform.position.x;
		}
	}

	private void BulletRain() {
		m_goAudioController.GetComponent<MCSoundController>().PlaySoundShoot();

		for (int idx = 1; idx <= m_nBulletOnRainTurn; idx ++) {
			// The volley spreads its ranges evenly. Example: Ranger 40 gives powers 5, 10, … 40
			// for the 8 bullets, all in the facing direction.
			m_fCurrentPower = (float)m_dbSkillDamage.Ranger * (float)idx / m_nBulletOnRainTurn;
			Attack(true);
		}
	}

	public void SkillDamage() {
		float fEnhance = 1;
		// Upgrade Damage
		for (int idx = 1; idx <= m_dbSkillDamage.UpLevel; idx ++) {
			fEnhance = fEnhance * (1 + ((float)m_dbSkillDamage.UpIncrease / 100));
		}

		// The cooldown starts here, but UpdateSkillDamage keeps pushing it forward while the
		// duration lasts, so it counts down only after the skill ends.
		m_fSkillDamageCooldownCounter = Time.time + m_dbSkillDamage.Cooldown;
		// Duration scales with upgrades. Example: Duration 4 with fEnhance 1.21 lasts 4.84
		// seconds, and the notification icon shows the same length.
		m_fSkillDamageDurationCounter = Time.time + (m_dbSkillDamage.Duration * fEnhance);

		GameObject goNotification = Instantiate(g_goIconNotification, Vector3.zero, Quaternion.identity, g_goNotificationList.transform) as GameObject;
		goNotification.GetComponent<IconNotificationController>().SetSprite(g_goIconSkillDamage.GetComponent<Image>().sprite);
		goNotification.GetComponent<IconNotificationController>().SetDuration(m_dbSkillDamage.Duration * fEnhance);

		m_goAudioController.GetComponent<MCSoundController>().PlaySoundSkillDamage();
	}

	public void SkillSpeed() {
		float fEnhance = 1;
		// Upgrade Speed
		for (int idx = 1; idx <= m_dbSkillSpeed.UpLevel; idx ++) {
			fEnhance = fEnhance * (1 + ((float)m_dbSkillSpeed.UpIncrease / 100));
		}

		// The speed effect itself is applied each tick by UpdateSkillSpeed for as long as this
		// deadline is in the future.
		m_fSkillSpeedCooldownCounter = Time.time + m_dbSkillSpeed.Cooldown;
		m_fSkillSpeedDurationCounter = Time.time + (m_dbSkillSpeed.Duration * fEnhance);

		GameObject goNotification = Instantiate(g_goIconNotification, Vector3.zero, Quaternion.identity, g_goNotificationList.transform) as GameObject;
		goNotification.GetComponent<IconNotificationController>().SetSprite(g_goIconSkillSpeed.GetComponent<Image>().sprite);
		goNotification.GetComponent<IconNotificationController>().SetDuration(m_dbSkillSpeed.Duration * fEnhance);

		m_goAudioController.GetComponent<MCSoundController>().PlaySoundSkillSpeed();
	}

	public void SkillArmor() {
		float fEnhance = 1;
		// Upgrade Armor
		for (int idx = 1; idx <= m_dbSkillArmor.UpLevel; idx ++) {
			fEnhance = fEnhance * (1 + ((float)m_dbSkillArmor.UpIncrease / 100));
		}

		// Armor is applied each tick by UpdateSkillArmor until this deadline passes.
		m_fSkillArmorCooldownCounter = Time.time + m_dbSkillArmor.Cooldown;
		m_fSkillArmorDurationCounter = Time.time + (m_dbSkillArmor.Duration * fEnhance);

		GameObject goNotification = Instantiate(g_goIconNotification, Vector3.zero, Quaternion.identity, g_goNotificationList.transform) as GameObject;
		goNotification.GetComponent<IconNotificationController>().SetSprite(g_goIconSkillArmor.GetComponent<Image>().sprite);
		goNotification.GetComponent<IconNotificationController>().SetDuration(m_dbSkillArmor.Duration * fEnhance);

		m_goAudioController.GetComponent<MCSoundController>().PlaySoundSkillArmor();
	}

	public void UseItem() {
		// The item charge is spent before the branch runs. The equipped ID picks a supporter
		// prefab by index, plus the monster record whose ID matches, or else applies a timed stat
		// buff.
		m_fItemCooldownCounter = Time.time + m_dbItem.Cooldown;
		DecreaseItemByUse();

		GameObject goDatabase = GameObject.Find("Database");
		MonsterDb[] arMonsterDb = goDatabase.GetComponent<MonsterDbLoader>().m_oMonsterDbList.MonsterDbList;
		if (ThroughSceneVariables.g_nIDItemEquiped == 8) {
			GameObject goSupporter = Instantiate(g_arSupporters[0], this.transform.position, Quaternion.identity) as GameObject;
			foreach (MonsterDb oMonsterDb in arMonsterDb)
			{
				if (oMonsterDb.IDMonster == 16) {
					goSupporter.GetComponent<SupporterMachineGunController>().SetupMachineGun(oMonsterDb, m_dbItem.Duration);
				}
			}
		} else if (ThroughSceneVariables.g_nIDItemEquiped == 9) {
			Vector3 v3SupporterStartPosition = this.transform.position;
			// This supporter spawns 7 units left of and 7 units above the vehicle.
			v3SupporterStartPosition.x -= 7;
			v3SupporterStartPosition.y += 7;

			GameObject goSupporter = Instantiate(g_arSupporters[1], v3SupporterStartPosition, Quaternion.identity) as GameObject;
			foreach (MonsterDb oMonsterDb in arMonsterDb)
			{
				if (oMonsterDb.IDMonster == 17) {
					goSupporter.GetComponent<SupporterHeliotController>().SetupHeliot(oMonsterDb, m_dbItem.Duration);
				}
			}
		} else if (ThroughSceneVariables.g_nIDItemEquiped == 10) {
			Instantiate(g_arSupporters[2], this.transform.position, Quaternion.identity);
		} else if (ThroughSceneVariables.g_nIDItemEquiped == 11) {
			GameObject goSupporter = Instantiate(g_arSupporters[3], this.transform.Find("Gun").Find("BulletPoint").transform.position, Quaternion.identity) as GameObject;
			foreach (MonsterDb oMonsterDb in arMonsterDb)
			{
				if (oMonsterDb.IDMonster == 18) {
					goSupporter.GetComponent<SupporterWallController>().SetupWall(oMonsterDb);
				}
			}
			// The wall is thrown forward and up at (±5, 5), with the sign taken from the facing
			// direction.
			goSupporter.GetComponent<Rigidbody2D>().velocity = new Vector2(g_nFaceDirection * 5, 5);
		} else {
			// Heal health - Percentage
			m_fHeal = g_nMaxHP * ((float)m_dbItem.RegenHp / 100);
			// The buffs add to the current values and are undone after Duration by
			// RemoveItemEffect, which resets every stat to base.
			m_fCurrentDamage += m_dbItem.Damage;
			m_fCurrentArmor += m_dbItem.Armor;
			m_fCurrentMovementSpeed += m_dbItem.Speed;
			Invoke("RemoveItemEffect", m_dbItem.Duration);
		}
	}

	private void UpdateSkill() {
		// Skill
		UpdateSkillDamage();
		UpdateSkillSpeed();
		UpdateSkillArmor();

		// Item
		UpdateItem();
	}

	private void UpdateSkillDamage() {
		float fDamageDuration = m_fSkillDamageDurationCounter - Time.time;

		// Bullet Rain - During this peroid, Player cannot use
		if (fDamageDuration >= m_fBulletRainCycle) {
			// On the first tick of the skill a volley fires at once. Because the counter is still
			// 0, a second volley is also scheduled 0.5 s later. After that, one volley is
			// scheduled whenever the counter deadline passes.
			if (m_fBulletRainCounter == 0) {
				BulletRain();
			}
			if (m_fBulletRainCounter < Time.time) {
				Invoke("BulletRain", m_fBulletRainCycle);
				m_fBulletRainCounter = Time.time + m_fBulletRainCycle;
			}

			// The attack button is locked while volleys are firing, and unlocked once less than
			// one cycle remains.
			g_goButtonAttack.GetComponent<Button>().interactable = false;
			g_goButtonAttack.GetComponent<EventTrigger>().enabled = false;
		}
		else
		{
			m_fBulletRainCounter = 0;

			g_goButtonAttack.GetComponent<Button>().interactable = true;
			g_goButtonAttack.GetComponent<EventTrigger>().enabled = true;
		}
		// In-used Ultimate, we update Cooldown again to make Cooldown = 0 when Ultimate's duration countdown to 0
		if (fDamageDuration > 0) {
			m_fSkillDamageCooldownCounter = Time.time + m_dbSkillDamage.Cooldown;
		}

		float fDamageCooldown = m_fSkillDamageCooldownCounter - Time.time;
		if (fDamageCooldown > 0) {
			// Converts remaining time into elapsed time for the icon fill. Example: cooldown 20
			// with 5 s left gives 15/20 = 0.75.
			fDamageCooldown = m_dbSkillDamage.Cooldown - fDamageCooldown;
			g_goIconSkillDamage.transform.Find("Image").GetComponent<Image>().fillAmount = fDamageCooldown / m_dbSkillDamage.Cooldown;
			g_goIconSkillDamage.GetComponent<Button>().interactable = false;
			g_goIconSkillDamage.GetComponent<EventTrigger>().enabled = false;
		} else {
			g_goIconSkillDamage.transform.Find("Image").GetComponent<Image>().fillAmount = 1;
			g_goIconSkillDamage.GetComponent<Button>().interactable = true;
			g_goIconSkillDamage.GetComponent<EventTrigger>().enabled = true;
		}
	}

	private void UpdateSkillSpeed() {
		float fSpeedDuration = m_fSkillSpeedDurationCounter - Time.time;
		if (fSpeedDuration > 0) {
			float fEnhance = 1;
			// Upgrade Speed
			for (int idx = 1; idx <= m_dbSkillSpeed.UpLevel; idx ++) {
				fEnhance = fEnhance * (1 + ((float)m_dbSkillSpeed.UpIncrease / 100));
			}
			// Speed is rebuilt from base every tick, so while the skill lasts it overrides any
			// slow.
			m_fCurrentMovementSpeed = m_fMovementSpeed + (m_dbSkillSpeed.SpeedUp * fEnhance);

			this.transform.Find("Blur").gameObject.SetActive(true);
			this.transform.Find("Blur").GetComponent<MakeBlurOnSpeed>().MakeBlur();
		}
		else {
			// When the skill ends, speed is lowered once, only if it is above base, so an active
			// slow stays in place and a later item boost is not undone.
			if (m_fSkillSpeedDurationCounter > 0 && m_fCurrentMovementSpeed > m_fMovementSpeed) {
				m_fCurrentMovementSpeed = m_fMovementSpeed;
			}
			m_fSkillSpeedDurationCounter = 0;

			this.transform.Find("Blur").GetComponent<MakeBlurOnSpeed>().StopBlur();
			this.transform.Find("Blur").gameObject.SetActive(false);
		}
		// The cooldown is held at its full length during the skill, so it counts down only after
		// the skill ends.
		if (fSpeedDuration > 0) {
			m_fSkillSpeedCooldownCounter = Time.time + m_dbSkillSpeed.Cooldown;
		}

		float fSpeedCooldown = m_fSkillSpeedCooldownCounter - Time.time;
		if (fSpeedCooldown > 0) {
			fSpeedCooldown = m_dbSkillSpeed.Cooldown - fSpeedCooldown;
			g_goIconSkillSpeed.transform.Find("Image").GetComponent<Image>().fillAmount = fSpeedCooldown / m_dbSkillSpeed.Cooldown;
			g_goIconSkillSpeed.GetComponent<Button>().interactable = false;
			g_goIconSkillSpeed.GetComponent<EventTrigger>().enabled = false;
		} else {
			g_goIconSkillSpeed.transform.Find("Image").GetComponent<Image>().fillAmount = 1;
			g_goIconSkillSpeed.GetComponent<Button>().interactable = true;
			g_goIconSkillSpeed.GetComponent<EventTrigger>().enabled = true;
		}
	}

	private void UpdateSkillArmor() {
		float fArmorDuration = m_fSkillArmorDurationCounter - Time.time;
		if (fArmorDuration > 0) {
			float fEnhance = 1;
			// Upgrade Armor
			for (int idx = 1; idx <= m_dbSkillArmor.UpLevel; idx ++) {
				fEnhance = fEnhance * (1 + ((float)m_dbSkillArmor.UpIncrease / 100));
			}
			// Armor is rebuilt from base each tick, and put back to base once when the skill ends,
			// so a later item armor bonus is not undone.
			m_fCurrentArmor = m_fArmor + (m_dbSkillArmor.ArmorUp * fEnhance);

			this.transform.Find("Shield").gameObject.SetActive(true);
		}
		else {
			// The counter is 0 only after this reset has already run once.
			if (m_fSkillArmorDurationCounter > 0) {
				m_fCurrentArmor = m_fArmor;
			}
			m_fSkillArmorDurationCounter = 0;
			this.transform.Find("Shield").gameObject.SetActive(false);
		}
		if (fArmorDuration > 0) {
			m_fSkillArmorCooldownCounter = Time.time + m_dbSkillArmor.Cooldown;
		}

		float fArmorCooldown = m_fSkillArmorCooldownCounter - Time.time;
		if (fArmorCooldown > 0) {
			fArmorCooldown = m_dbSkillArmor.Cooldown - fArmorCooldown;
			g_goIconSkillArmor.transform.Find("Image").GetComponent<Image>().fillAmount = fArmorCooldown / m_dbSkillArmor.Cooldown;
			g_goIconSkillArmor.GetComponent<Button>().interactable = false;
			g_goIconSkillArmor.GetComponent<EventTrigger>().enabled = false;
		} else {
			g_goIconSkillArmor.transform.Find("Image").GetComponent<Image>().fillAmount = 1;
			g_goIconSkillArmor.GetComponent<Button>().interactable = true;
			g_goIconSkillArmor.GetComponent<EventTrigger>().enabled = true;
		}
	}

	private void UpdateItem() {
		float fItemCooldown = m_fItemCooldownCounter - Time.time;
		if (fItemCooldown > 0) {
			// The icon fill is elapsed over total, as for the skills. After the cooldown the
			// button comes back only while an item charge remains.
			fItemCooldown = m_dbItem.Cooldown - fItemCooldown;
			g_goIconItem.GetComponent<Image>().fillAmount = fItemCooldown / m_dbItem.Cooldown;
			g_goIconItem.GetComponent<Button>().interactable = false;
		} else {
			if (m_bHasItem) {
				g_goIconItem.GetComponent<Button>().interactable = true;
			}
		}
	}

	private void DecreaseItemByUse()
	{
		// Plays the item-used highlight, then takes one from each inventory entry whose ID matches
		// the equipped item.
		GameObject.Find("HighLightItemUsed").GetComponent<Animator>().SetTrigger("tShow");

		GameObject goDatabase = GameObject.Find("Database");
		InventoryDb[] arInventoryDb = goDatabase.GetComponent<InventoryDbLoader>().m_oInventoryDbList.InventoryDbList;
		foreach (InventoryDb i_oInventoryDb in arInventoryDb)
		{
			if (i_oInventoryDb.IDItem == ThroughSceneVariables.g_nIDItemEquiped)
			{
				i_oInventoryDb.Count--;
				GameObject.Find("ItemCount").GetComponent<Text>().text = i_oInventoryDb.Count.ToString();
				if (i_oInventoryDb.Count == 0)
				{
					m_bHasItem = false;

					g_goIconItem.GetComponent<Button>().interactable = false;
					// At zero the item is unequipped and its button disabled. The inventory is
					// saved after every decrement.
					i_oInventoryDb.Equipt = 0;
				}
				goDatabase.GetComponent<InventoryDbLoader>().Save();
			}
		}
	}

	public void Reborn() {
		// Revival takes effect 2 seconds later.
		Invoke("RebornCompleted", 2);
	}

	private void RebornCompleted() {
		// HP is refilled and the parts are shown again. Shield, effect timers and charge keep
		// their earlier values, and movement resumes only on the next key press.
		g_fCurrentHP = g_nMaxHP;
		m_bIsDead = false;

		m_animatorMC.SetBool("bIsDead", false);
		this.transform.Find("Gun").gameObject.SetActive(true);
		this.transform.Find("Wheels").gameObject.SetActive(true);
		if (this.transform.Find("Saw")) {
			this.transform.Find("Saw").gameObject.SetActive(true);
		}
	}
}
