/*
 * Passes both trigger and solid hits of this weapon on Player or Supporter objects to the parent
 * EnemyController's DealDamage.
 */
using UnityEngine;

public class MonsterWeaponController : MonoBehaviour {
	
	void OnTriggerEnter2D(Collider2D p_colCollider) {
		if (p_colCollider.gameObject.CompareTag ("Player") || p_colCollider.gameObject.CompareTag ("Supporter")) {
			GetComponentInParent<EnemyController> ().DealDamage (p_colCollider.gameObject);
		}
	}
	void OnCollisionEnter2D(Collision2D p_colCollider) {
		if (p_colCollider.gameObject.CompareTag ("Player") || p_colCollider.gameObject.CompareTag ("Supporter")) {
			GetComponentInParent<EnemyController> ().DealDamage (p_colCollider.gameObject);
		}
	}
}
