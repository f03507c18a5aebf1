/*
 * Makes an afterimage that drifts against the tagged Player's facing, flips to match it, and fades
 * out before destroying itself.
 */
using UnityEngine;

public class SkillSpeedBlurController : MonoBehaviour
{
	void Start ()
    {
        if (GameObject.FindGameObjectWithTag("Player"))
        {
            int nDirection = GameObject.FindGameObjectWithTag("Player").GetComponent<MCController>().g_nFaceDirection;
            // Vector3.left times a facing of 1 moves it left, against the player; from the first
            // frame on, Update replaces this speed of 3 with 4.
            GetComponent<Rigidbody2D>().velocity = Vector3.left * 3 * nDirection;

            if (nDirection < 0)
            {
                GetComponent<SpriteRenderer>().flipX = true;
            }
            else
            {
                GetComponent<SpriteRenderer>().flipX = false;
            }
        }
    }

    void Update ()
    {
        // With no tagged Player the afterimage neither moves nor flips, but it still fades.
        if (GameObject.FindGameObjectWithTag("Player"))
        {
            int nDirection = GameObject.FindGameObjectWithTag("Player").GetComponent<MCController>().g_nFaceDirection;
            GetComponent<Rigidbody2D>().velocity = Vector3.left * 4 * nDirection;

            if (nDirection < 0)
            {
                GetComponent<SpriteRenderer>().flipX = true;
            }
            else
            {
                GetComponent<SpriteRenderer>().flipX = false;
            }
        }

        float r = GetComponent<SpriteRenderer>().color.r;
        float b = GetComponent<SpriteRenderer>().color.b;
        float g = GetComponent<SpriteRenderer>().color.g;
        float a = GetComponent<SpriteRenderer>().color.a;

        // Alpha drops by 0.1 each frame, so from full opacity it is gone after about ten frames,
        // however long those frames take.
        a -= 0.1f;
        GetComponent<SpriteRenderer>().color = new Color(r, g, b, a);

        if (a <= 0f)
        {
            Destroy(this.gameObject);
        }
    }
}
