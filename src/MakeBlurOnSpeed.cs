/*
 * Spawns a g_goBlur copy at this position when the Player-tagged Rigidbody2D moves faster than
 * 0.1; StopBlur cancels every pending Invoke on this component.
 */
using UnityEngine;

public class MakeBlurOnSpeed : MonoBehaviour {
    public GameObject g_goBlur;

    public void MakeBlur()
    {
        if (GameObject.FindGameObjectWithTag("Player"))
        {
            if(GameObject.FindGameObjectWithTag("Player").GetComponent<Rigidbody2D>().velocity.magnitude > 0.1f)
            {
                Instantiate(g_goBlur, transform.position, Quaternion.identity);
            }
        }
    }

    public void StopBlur()
    {
        CancelInvoke();
    }
}
