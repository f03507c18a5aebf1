/*
 * A helper that follows the player's x position at a fixed height and shoots at the enemy nearest
 * the player. SetupHeliot copies the attack delay, height, speed and attack from a MonsterDb and
 * schedules the tDie trigger after p_fDuration. FixedUpdate does nothing until SetupHeliot has
 * run. After that it steers, drives bMoving, and sets tAttack at most once per delay while "Enemy"
 * has children. Attack, EffectExplose and DestroyHeli are public and are not called within this
 * class.
 */
using UnityEngine;

public class SupporterHeliotController : MonoBehaviour {
    public GameObject g_goBullet;
    public GameObject g_goExplose;
    private Atk m_oAtk;
    private float m_fDelayAttack;
    private float m_fMovementSpeed;
    private float m_fAttackCounter;
    private float m_fPositionY;
    private bool m_bSetupCompleted;
    private Rigidbody2D m_rb2dBody;

    private void Start()
    {
        m_fAttackCounter = 0f;
        m_rb2dBody = gameObject.GetComponent<Rigidbody2D>();
    }

    public void SetupHeliot(MonsterDb p_dbMonsterDb, float p_fDuration)
    {
        m_fDelayAttack = p_dbMonsterDb.DelayAttack;
        m_fPositionY = p_dbMonsterDb.OY;
        m_fMovementSpeed = p_dbMonsterDb.Speed;
        foreach(Atk oAtk in p_dbMonsterDb.AttackList)
        {
            // Keeps only the last entry of AttackList.
            m_oAtk = oAtk;
        }
        m_bSetupCompleted = true;
        Invoke("Explose", p_fDuration);
    }

    private void Explose()
    {
        GetComponent<Animator>().SetTrigger("tDie");
    }

    public void DestroyHeli()
    {
        Destroy(gameObject);
    }

    void FixedUpdate()
    {
        if(GameObject.FindGameObjectWithTag("Player") && m_bSetupCompleted)
        {
            Vector3 v3Position = GameObject.FindGameObjectWithTag("Player").transform.position;
            v3Position.y = m_fPositionY;
            // Only the horizontal gap decides whether to stop. Within 0.1 units the helper holds
            // still, even if its height is off.
            float fDistance = Mathf.Abs((v3Position - transform.position).x);

            if (fDistance < 0.1f)
            {
                m_rb2dBody.velocity = Vector3.zero;
            }
            else
            {
                // The direction also includes the vertical gap to the target height. The speed is
                // scaled by deltaTime, which inside FixedUpdate is the fixed step. Example: Speed
                // 100 with a 0.02 step moves 2 units per second.
                m_rb2dBody.velocity = (Vector2)(v3Position - transform.position).normalized * m_fMovementSpeed * Time.deltaTime;
            }

            if (Mathf.Abs(m_rb2dBody.velocity.x) > 0.2f)
            {
                GetComponent<Animator>().SetBool("bMoving", true);
            }
            else
            {
                GetComponent<Animator>().SetBool("bMoving", false);
            }

            // m_fAttackCounter holds the earliest time of the next attack. Example: a delay of 1.5
            // at time 10 allows the next attack at 11.5.
            if(GameObject.Find("Enemy").transform.childCount > 0 && m_fAttackCounter < Time.time)
            {
                GetComponent<Animator>().SetTrigger("tAttack");
                m_fAttackCounter = Time.time + m_fDelayAttack;
            }
        }
    }

    public void Attack()
    {
        Transform trClosestPosition = GetClosestEnemyToPlayer();
        Transform trBulletPoint = transform.Find("BulletPoint");

        float dx = trClosestPosition.position.x - trBulletPoint.position.x;
        float dy = trClosestPosition.position.y - trBulletPoint.position.y;
        float dr = Mathf.Sqrt(dx * dx + dy * dy);
        // A target beyond the attack's Ranger distance from the bullet point gets no turn and no
        // bullet.
        if (dr > m_oAtk.Ranger)
        {
            return;
        }


        float angle = 0f;
        // The angle comes from absolute gaps, so its size is between 0 and 90 degrees. Facing
        // right uses a negative angle, and facing left mirrors the scale and uses a positive one.
        if (dx > 0f)
        {
            transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);
            angle = -Mathf.Atan2(Mathf.Abs(dy), Mathf.Abs(dx));
        }
        else
        {
            transform.localScale = new Vector3(-0.7f, 0.7f, 0.7f);
            angle = Mathf.Atan2(Mathf.Abs(dy), Mathf.Abs(dx));
        }

        // 57.2957795 is degrees per radian.
        transform.rotation = Quaternion.Euler(new Vector3(0, 0, angle * 57.2957795f));

        GameObject goBullet = Instantiate(g_goBullet, transform.Find("BulletPoint").position, Quaternion.identity);
        goBullet.GetComponent<BulletController>().SetupBullet(m_oAtk.Damage);
        goBullet.tag = "PlayerBullet";
        if(dx > 0f)
        {
            // The bullet flies at 15 along the angle. Example: dx 3 and dy -4 give about -53
            // degrees and a velocity of (9, -12).
            goBullet.GetComponent<Rigidbody2D>().velocity = new Vector2(15 * Mathf.Cos(angle), 15 * Mathf.Sin(angle));
        }
        else
        {
            goBullet.GetComponent<Rigidbody2D>().velocity = new Vector2(-15 * Mathf.Cos(angle), -15 * Mathf.Sin(angle));
        }
    }

    private Transform GetClosestEnemyToPlayer()
    {
        GameObject goPlayer = GameObject.FindGameObjectWithTag("Player");
        // Compares only horizontal distance to the player, not to the helper. It needs at least
        // one child under "Enemy", and on a tie the earlier child wins because the test is strict.
        Transform trCloestEnemy = GameObject.Find("Enemy").transform.GetChild(0);
        for(int i = 0; i < GameObject.Find("Enemy").transform.childCount; i++)
        {
            Transform trChild = GameObject.Find("Enemy").transform.GetChild(i);
            if (Mathf.Abs(trCloestEnemy.position.x - goPlayer.transform.position.x) > Mathf.Abs(trChild.position.x - goPlayer.transform.position.x))
            {
                trCloestEnemy = trChild;
            }
        }
        return trCloestEnemy;
    }

    public void EffectExplose()
    {
        Vector3 v3EffectPosition = transform.position;
        // The explosion effect is offset by up to 0.5 on each axis and destroyed after 0.25
        // seconds.
        v3EffectPosition.x += Random.Range(-0.5f, 0.5f);
        v3EffectPosition.y += Random.Range(-0.5f, 0.5f);
        GameObject goExplose = Instantiate(g_goExplose, v3EffectPosition, Quaternion.identity);
        Destroy(goExplose, 0.25f);
    }

}
