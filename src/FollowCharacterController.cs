/*
 * Moves this body sideways toward a point one orthographic size ahead of the player in the
 * player's facing direction. The speed grows with the gap, so the body eases to a stop.
 */
using UnityEngine;

public class FollowCharacterController : MonoBehaviour {

	private GameObject m_goCharacter;
	private Vector3 m_v3Offset;
	private float m_fSpeed;
	private Rigidbody2D m_rb2dBody;

	// Use this for initialization
	void Start () {
		m_fSpeed = 1f;
		m_rb2dBody = this.GetComponent<Rigidbody2D> ();
	}

	// Update is called once per frame
	void Update () {		
		if (!m_goCharacter) {
			m_goCharacter = GameObject.FindGameObjectWithTag ("Player");
			if (m_goCharacter) {
				float fOrthographicSize = Camera.main.GetComponent<Camera> ().orthographicSize;
				m_v3Offset = Vector3.zero;
				m_v3Offset.x = (-1) * fOrthographicSize * 0.8f;
			} 
		} 
	}

	void FixedUpdate() {
		if (m_goCharacter) {
			float fOrthographicSize = Camera.main.GetComponent<Camera> ().orthographicSize;
			int nFaceDirection = m_goCharacter.GetComponent<MCController> ().g_nFaceDirection;

			Vector3 v3TargetPosition = m_goCharacter.transform.position;
			v3TargetPosition.x += nFaceDirection * fOrthographicSize;
			// With m_fSpeed 1, a gap of 3 units gives 3 units per second; vertical movement is
			// removed.
			Vector3 v3Velocity = (v3TargetPosition - transform.position) * m_fSpeed;
			v3Velocity.y = 0;
			v3Velocity.z = 0;
			m_rb2dBody.velocity = v3Velocity;
		}
	}
}
