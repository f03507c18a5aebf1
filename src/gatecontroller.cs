/*
 * Destroys any enemy that enters this trigger while it isn't marked dead and lowers the mission's
 * g_nWrongCount by one; dead enemies pass through untouched.
 */
using UnityEngine;

public class GateController : MonoBehaviour {
    private void OnTriggerEnter2D (Collider2D p_colCollision) {
        if (p_colCollision.gameObject.CompareTag("Enemy") && !p_colCollision.gameObject.GetComponent<EnemyController>().m_bIsDead) {
            Destroy(p_colCollision.gameObject);
            GameObject.Find("Mission").GetComponent<LoadMissionController>().g_nWrongCount --;
        }
    }
}
