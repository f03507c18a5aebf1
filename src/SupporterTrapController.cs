/*
 * A one-shot trap. The first living Enemy that hits it through either a collision or a trigger
 * takes 1000 damage and starts the tExplose animation. EffectExplose spawns a short effect and
 * Explose destroys the trap; neither is called within this class.
 */
using UnityEngine;

public class SupporterTrapController : MonoBehaviour {
    public GameObject g_goExplose;
    private float m_fDamage;
    /// <summary>
    /// Shared by both handlers, so whichever contact comes first is the only one that deals damage.
    /// </summary>
    private bool m_bExploded;

    private void Start()
    {
        m_fDamage = 1000f;
    }

    public void EffectExplose()
    {
        Debug.Log("Effect");
        Vector3 v3EffectPosition = transform.position;
        v3EffectPosition.y += 0.1f;
        GameObject goExplose = Instantiate(g_goExplose, v3EffectPosition, Quaternion.identity);
        Destroy(goExplose, 0.25f);
    }

    public void Explose()
    {
        Destroy(gameObject);
    }

    void OnCollisionEnter2D(Collision2D p_colCollision)
    {
        // The touching object must carry an EnemyController, because its m_bIsDead is read before
        // the flag check.
        if(p_colCollision.gameObject.CompareTag("Enemy") && !p_colCollision.gameObject.GetComponent<EnemyController>().m_bIsDead && !m_bExploded)
        {
            p_colCollision.gameObject.GetComponent<EnemyController>().TakeDamage(m_fDamage);
            m_bExploded = true;
            gameObject.GetComponent<Animator>().SetTrigger("tExplose");
        }
    }

    void OnTriggerEnter2D(Collider2D p_colCollision)
    {
        if(p_colCollision.gameObject.CompareTag("Enemy") && !p_colCollision.gameObject.GetComponent<EnemyController>().m_bIsDead && !m_bExploded)
        {
            p_colCollision.gameObject.GetComponent<EnemyController>().TakeDamage(m_fDamage);
            m_bExploded = true;
            gameObject.GetComponent<Animator>().SetTrigger("tExplose");
        }
            
    }
}
