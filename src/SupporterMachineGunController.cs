/*
 * A stationary helper that fires straight sideways. SetupMachineGun copies the attack delay, last
 * attack and HP from a MonsterDb and schedules Explose after p_fDuration. While HP is above zero,
 * setup is done and "Enemy" has children, FixedUpdate sets tAttack at most once per delay. On each
 * of those cycles it also flips the facing, so volleys alternate between left and right. Attack,
 * EffectExplose and DestroyMachineGun are not called within this class.
 */
using UnityEngine;

public class SupporterMachineGunController : MonoBehaviour {
    public GameObject g_goExplose;
    public GameObject g_goBullet;
    private Atk m_oAtk;
    private float m_fDelayAttack;
    private int m_nMaxHP;
    private Animator m_animator;
    private float m_fAttackCounter;
    private bool m_bSetupCompleted;
    public float g_fCurrentHP;

    private void Start()
    {
        m_fAttackCounter = 0f;
        m_animator = GetComponent<Animator>();
    }

    public void SetupMachineGun(MonsterDb p_dbMonsterDb, float p_fDuration)
    {
        m_fDelayAttack = p_dbMonsterDb.DelayAttack;
        foreach(Atk oAtk in p_dbMonsterDb.AttackList)
        {
            // Keeps only the last entry of AttackList.
            m_oAtk = oAtk;
        }
        m_nMaxHP = p_dbMonsterDb.HP;
        g_fCurrentHP = m_nMaxHP;
        m_bSetupCompleted = true;

        Invoke("Explose", p_fDuration);
    }

    private void Update()
    {
        
    }

    void FixedUpdate()
    {
        if (g_fCurrentHP > 0f && GameObject.Find("Enemy") && GameObject.Find("Enemy").transform.childCount > 0 && m_bSetupCompleted && m_fAttackCounter < Time.time)
        {
            m_animator.SetTrigger("tAttack");
            m_fAttackCounter = Time.time + m_fDelayAttack;

            // The sign of the x scale is the facing. Example: a scale of -0.8 (left) becomes 0.8
            // (right) for this cycle.
            if (transform.localScale.x < 0f)
            {
                transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
            }
            else
            {
                transform.localScale = new Vector3(-0.8f, 0.8f, 0.8f);
            }
        }
    }

    private void Attack()
    {
        Transform trBulletPoint = transform.Find("BulletPoint");
        GameObject goBullet = Instantiate(g_goBullet, trBulletPoint.position, Quaternion.identity);
        goBullet.GetComponent<BulletController>().SetupBullet(m_oAtk.Damage);
        goBullet.tag = "PlayerBullet";
        // The bullet moves at 10 units per second toward the current facing.
        if(transform.localScale.x < 0f)
        {
            goBullet.GetComponent<Rigidbody2D>().velocity = new Vector2(-10f, 0f);
        }
        else
        {
            goBullet.GetComponent<Rigidbody2D>().velocity = new Vector2(10f, 0f);
        }
    }

    public void EffectExplose()
    {
        Vector3 v3EffectPosition = transform.position;
        v3EffectPosition.y += 0.55f;
        GameObject goExplose = Instantiate(g_goExplose, v3EffectPosition, Quaternion.identity);
        Destroy(goExplose, 0.25f);
    }

    /// <summary>
    /// HP is clamped at zero and tDie is set. Explose can also run from the Invoke scheduled in
    /// setup, whichever happens first.
    /// </summary>
    public void TakeDamage(int m_nDamage)
    {
        g_fCurrentHP -= m_nDamage;
        if (g_fCurrentHP <= 0f)
        {
            g_fCurrentHP = 0f;
            Explose();
        }
    }

    public void Explose()
    {
        m_animator.SetTrigger("tDie");
    }

    public void DestroyMachineGun()
    {
        Destroy(gameObject);
    }
}
