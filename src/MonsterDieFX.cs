/*
 * Chooses a random ground or flying Spine explosion animation for a dying monster and destroys the
 * effect after 5 s.
 */
using UnityEngine;

public class MonsterDieFX : MonoBehaviour {
	
	public void SetupMonsterDieFX (bool p_bGroundedMonster) {
		string sAnimName = "bang_ground_1";
		if (p_bGroundedMonster) {
			if (Random.Range (0f, 1f) > 0.5f) {
				sAnimName = "bang_ground2";
			}
		} else {
			if (Random.Range (0f, 1f) > 0.5f) {
				sAnimName = "bang_fly_1";
			} else {
				sAnimName = "bang_fly_2";
			}
			// Flying explosions are kinematic so they stay at the monster's height.
			GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
		}
		GetComponent<Spine.Unity.SkeletonAnimation> ().AnimationName = sAnimName;
		Destroy (gameObject, 5);
	}
}
