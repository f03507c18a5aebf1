/*
 * One class serves two objects: a parent that falls, and its child named "Wall". When the parent
 * hits Ground, it hides "Crank", shows "Wall", passes the stored MonsterDb to the child's
 * SetupWall and freezes its own body. Having an Animator marks the child role: TakeDamage copies
 * the damage onto the parent's HP and plays tDie. BodyToStatic turns off the colliders only on an
 * instance without an Animator.
 */
using UnityEngine;

public class SupporterWallController : MonoBehaviour {
    public GameObject g_goExplose;
    private MonsterDb m_dbMonsterDb;
    private int m_nMaxHP;
    public float g_fCurrentHP;

    private int m_nExplosePositionCounter;
    /// <summary>
    /// Heights above the wall for successive explosion effects. Each EffectExplose call moves one
    /// step, so the effects appear at 3, then 2, 1 and 0.5 units up.
    /// </summary>
    private float[] m_arExplosePosition = new float[] { 3f, 2f, 1f, 0.5f };

    public void SetupWall(MonsterDb p_dbMonsterDb)
    {
        m_dbMonsterDb = p_dbMonsterDb;
        m_nMaxHP = p_dbMonsterDb.HP;
        g_fCurrentHP = m_nMaxHP;
    }

    public void BodyToStatic()
    {
        gameObject.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
        gameObject.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
        if (!GetComponent<Animator>())
        {
            GetComponent<BoxCollider2D>().enabled = false;
            GetComponent<EdgeCollider2D>().enabled = false;
        }
    }

    void OnCollisionEnter2D(Collision2D p_colCollision)
    {
        // Only the parent has a "Wall" child, so this branch runs on the parent alone.
        if(transform.Find("Wall") && p_colCollision.gameObject.CompareTag("Ground"))
        {
            transform.Find("Crank").gameObject.SetActive(false);
            transform.Find("Wall").gameObject.SetActive(true);
            transform.Find("Wall").GetComponent<SupporterWallController>().SetupWall(m_dbMonsterDb);
            BodyToStatic();
        }
    }

    public void TakeDamage(int m_nDamage)
    {
        g_fCurrentHP -= m_nDamage;
        if (GetComponent<Animator>())
        {
            // The parent's HP mirrors the child's, so both objects drop by the same amount on each
            // hit.
            transform.parent.GetComponent<SupporterWallController>().g_fCurrentHP -= m_nDamage;
        }
        if (g_fCurrentHP <= 0f)
        {
            g_fCurrentHP = 0f;
            if (GetComponent<Animator>())
            {
                GetComponent<Animator>().SetTrigger("tDie");
                GetComponent<BoxCollider2D>().enabled = false;
            }
        }
    }

    /// <summary>
    /// Removes the parent, and with it this child wall.
    /// </summary>
    public void EndDie()
    {
        Destroy(transform.parent.gameObject);
    }

    public void EffectExplose()
    {
        Vector3 v3EffectPosition = transform.position;
        v3EffectPosition.x += Random.Range(-0.2f, 0.2f);
        v3EffectPosition.y += m_arExplosePosition[m_nExplosePositionCounter];
        m_nExplosePositionCounter++;
        GameObject goExplose = Instantiate(g_goExplose, v3EffectPosition, Quaternion.identity);
        goExplose.transform.localScale = goExplose.transform.localScale * 1.5f;
        Destroy(goExplose, 0.25f);
    }
}
