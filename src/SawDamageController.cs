/*
 * When a living Enemy with an EnemyController enters this trigger, the enemy takes the g_fDamage
 * of the MCController two levels up the hierarchy.
 */
using UnityEngine;

public class SawDamageController : MonoBehaviour
{
    void OnTriggerEnter2D(Collider2D p_colCollision)
    {
        if (p_colCollision.gameObject.CompareTag("Enemy") && p_colCollision.gameObject.GetComponent<EnemyController>() && !p_colCollision.gameObject.GetComponent<EnemyController>().m_bIsDead)
        {
            float damage = transform.parent.parent.GetComponent<MCController>().g_fDamage;
            p_colCollision.gameObject.GetComponent<EnemyController>().TakeDamage(damage);
        }
    }
}
