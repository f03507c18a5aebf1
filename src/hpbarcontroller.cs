/*
 * Each frame sets the fill of the child HP image to the player's current HP over maximum HP, and
 * the Armor image to current shield over 500, looking up the Player-tagged object until one
 * exists.
 */
using UnityEngine;
using UnityEngine.UI;

public class HPBarController : MonoBehaviour {
    private GameObject m_goCharacter;

    void Start () {
        
    }

    void Update () {
        if(!m_goCharacter) {
            m_goCharacter = GameObject.FindGameObjectWithTag("Player");
        }

        else {
            float fFillAmount = m_goCharacter.GetComponent<MCController>().g_fCurrentHP/m_goCharacter.GetComponent<MCController>().g_nMaxHP;
            transform.Find("HP").GetComponent<Image>().fillAmount = fFillAmount;

            // A shield of 500 fills the bar, and a shield of 250 gives 0.5.
            fFillAmount = m_goCharacter.GetComponent<MCController>().g_fCurrentShield/500f;
            transform.Find("Armor").GetComponent<Image>().fillAmount = fFillAmount;
        }
    }
}
