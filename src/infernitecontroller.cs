/*
 * Moves an object along x with the player. Update looks up the Player-tagged object, then moves
 * the object three of its sprite widths toward the player whenever the two are more than one and a
 * half widths apart. FixedUpdate depends on that lookup having run: it copies the player's x
 * velocity scaled by g_fSpeed, or stops the body when the player stays put.
 */
using UnityEngine;

public class InferniteController : MonoBehaviour {
    public  float       g_fSpeed;
    private GameObject  m_goCharacter;

    private Rigidbody2D m_rb2dBody;
    private Vector3     m_v3LastMCPosition;
	
	void Start () {
        m_rb2dBody          = gameObject.GetComponent<Rigidbody2D>();
        m_v3LastMCPosition  = Vector3.zero;
	}

	void Update () {
        if(!m_goCharacter) {
            m_goCharacter   = GameObject.FindGameObjectWithTag("Player");
        }
        
        else {
            float distanceCross = m_goCharacter.transform.position.x - gameObject.transform.position.x;
            float widthSprite   = transform.GetComponentInChildren<SpriteRenderer>().bounds.size.x;

            // With a width of 4, the object at 0 and the player at -7, the distance -7 is beyond
            // -6, so the object moves to -12 and ends up 5 from the player.
            if(Mathf.Abs(distanceCross) > (widthSprite*1.5f) && distanceCross < 0) {
                gameObject.transform.position = new Vector3(gameObject.transform.position.x - (widthSprite*3.0f),
                                                                    gameObject.transform.position.y,
                                                                    gameObject.transform.position.z);
            }

            if(Mathf.Abs(distanceCross) > (widthSprite*1.5f) && distanceCross > 0) { 
                gameObject.transform.position = new Vector3(gameObject.transform.position.x + (widthSprite*3.0f), 
                                                                    gameObject.transform.position.y, 
                                                                    gameObject.transform.position.z);
            }
        }
	}

    private void FixedUpdate() {
        if(m_rb2dBody.bodyType != RigidbodyType2D.Static) {
            if(m_goCharacter) {
                // The comparison is against the position stored when the velocity was last copied,
                // not last frame's position, so small drifts add up until they pass 0.1.
                if(Mathf.Abs(m_goCharacter.transform.position.x - m_v3LastMCPosition.x) > 0.1f) {
                    m_rb2dBody.velocity     = new Vector2(m_goCharacter.GetComponent<Rigidbody2D>().velocity.x*g_fSpeed, 0.0f);
                    m_v3LastMCPosition      = m_goCharacter.transform.position;
                }

                else {
                    m_rb2dBody.velocity     = Vector2.zero;
                }
            }
        }
    }
}
