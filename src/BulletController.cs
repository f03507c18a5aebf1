/*
 * Carries the damage and effects that the shooter sets through the Setup and Enable methods. On
 * the first collision, the bullet's own tag and the target's tag decide who is hurt, and the
 * bullet is then destroyed.
 */
using UnityEngine;

/// <summary>
/// A fired bullet: on contact a player bullet hurts a live enemy, an enemy bullet hurts the player
/// or a supporter; then the bullet is gone.
/// </summary>
public class BulletController : MonoBehaviour {
    private float           m_fDamage;
    private bool            m_bAmmoFX;
    private MonsterFXDb     m_dbMonsterFX;

    public void SetupBullet(float p_fDamage) {
        m_fDamage       = p_fDamage;
    }

    public void EnableAmmoFX() {
        m_bAmmoFX       = true;
    }

    public void SetupMonsterFX(MonsterFXDb p_dbMonsterFX) {
        m_dbMonsterFX   = p_dbMonsterFX;
    }

    void OnCollisionEnter2D(Collision2D p_colCollision) {
        GameObject goTarget = p_colCollision.gameObject;
        // Dead enemies are skipped, so a bullet that hits a corpse deals nothing but is still
        // destroyed.
        if (CompareTag("PlayerBullet") && goTarget.CompareTag("Enemy") && !goTarget.GetComponent<EnemyController>().m_bIsDead) {
            goTarget.GetComponent<EnemyController>().TakeDamage(m_fDamage);
            if (m_bAmmoFX) {
                goTarget.GetComponent<EnemyController>().TakeAmmoFX();
            }
        }
        if (CompareTag("EnemyBullet") && goTarget.CompareTag("Player")) {
            goTarget.GetComponent<MCController>().TakeDamage(m_fDamage);
            if (m_dbMonsterFX != null) {
                // The flag is true when the bullet is left of the player's position.
                goTarget.GetComponent<MCController>().TakeMonsterFX(m_dbMonsterFX, transform.position.x < goTarget.transform.position.x);
            }
        }
        if (CompareTag("EnemyBullet") && goTarget.CompareTag("Supporter")) {
            if (goTarget.GetComponent<SupporterMachineGunController>()) {
                // The cast truncates, so 7.9 damage becomes 7.
                goTarget.GetComponent<SupporterMachineGunController>().TakeDamage((int)m_fDamage);
            }
            if (goTarget.GetComponent<SupporterWallController>()) {
                goTarget.GetComponent<SupporterWallController>().TakeDamage((int)m_fDamage);
            }
        }
        // Runs on every contact, whether or not any branch above applied.
        Destroy(gameObject);
    }
}
