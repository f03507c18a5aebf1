/*
 * Sets the Animator trigger tAttack on every physics step an Enemy-tagged collider stays inside
 * this trigger; ResetTrigger clears it.
 */
using UnityEngine;

public class SawRadaController : MonoBehaviour {

    void OnTriggerStay2D(Collider2D p_colCollision)
    {
        if(p_colCollision.gameObject.CompareTag("Enemy"))
        {
            GetComponent<Animator>().SetTrigger("tAttack");
        }
    }

    public void ResetTrigger()
    {
        GetComponent<Animator>().ResetTrigger("tAttack");
    }
}
