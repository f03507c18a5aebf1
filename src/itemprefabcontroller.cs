/*
 * A pick-up item. When the player touches it, it credits by g_nID: ID 0 goes to the mission's
 * g_nCollectCount, and IDs 1 to 5 go to a ThroughSceneVariables total plus its per-run count. It
 * then drops its box collider, turns kinematic and floats upward. After a 0.3 second delay it
 * fades out and destroys itself. An item with ID 1 starts this delay and fade as soon as it
 * exists, whether it was taken or not.
 */
using UnityEngine;

public class ItemPrefabController : MonoBehaviour {
    public int      g_nID;
    private bool    m_bIsTaken = false;
    private float   m_fDelayHide = 0.3f;

    void Update() {
        if(g_nID == 1 || m_bIsTaken) {
            if(m_fDelayHide > 0) {
               m_fDelayHide -= Time.deltaTime; 
            }

            else{
                Color cAlpha            =  GetComponent<SpriteRenderer>().color;
                // The fade counts frames, not time, so from full alpha the item is gone in about
                // ten frames at any frame rate.
                cAlpha.a                -= 0.1f;
                GetComponent<SpriteRenderer>().color = cAlpha;

                if(cAlpha.a <= 0.0f) {
                    Destroy(gameObject);
                }
            }
        }
    }

    private void OnCollisionEnter2D (Collision2D p_colCollision) {
        if(p_colCollision.gameObject.CompareTag("Player")) {
            // An ID outside 0 to 5 credits nothing but still floats away.
            if(g_nID == 0) {
                GameObject.Find("Mission").GetComponent<LoadMissionController>().g_nCollectCount      ++;
            }

            if(g_nID == 1) {
                ThroughSceneVariables.g_nGold               += 1;
                ThroughSceneVariables.g_nGoldCollect        ++;
            }

            if(g_nID == 2) {
                ThroughSceneVariables.g_nIAP                += 1;
                ThroughSceneVariables.g_nIAPCollect         ++;
            }

            if(g_nID == 3) {
                ThroughSceneVariables.g_nCore1              += 1;
                ThroughSceneVariables.g_nCore1Collect       ++;
            }

            if(g_nID == 4) {
                ThroughSceneVariables.g_nCore2              += 1;
                ThroughSceneVariables.g_nCore2Collect       ++;
            }

            if(g_nID == 5) {
                ThroughSceneVariables.g_nCore3              += 1;
                ThroughSceneVariables.g_nCore3Collect       ++;
            }

            EffectOnDestroy();
        }
    }

    private void EffectOnDestroy () {
        Destroy(GetComponent<BoxCollider2D>());
        // The body is made kinematic so that gravity and contacts leave unchanged the upward speed
        // of 2 to 3 units per second set on the next line.
        GetComponent<Rigidbody2D>().bodyType        = RigidbodyType2D.Kinematic;
        GetComponent<Rigidbody2D>().velocity        = Vector2.up*Random.Range (2.0f, 3.0f);
        m_bIsTaken                                  = true;
    }
}
