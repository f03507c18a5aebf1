using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Select-ammo tutorial step, shown once after the first ammo effect is picked; it ends the menu
/// tutorial.
/// </summary>
public class TutorialSelectAmmoScene : MonoBehaviour {
    public void TutorialStartGame() {
        GetComponent<Image>().enabled = true;
        transform.Find("Guide").gameObject.SetActive(true);
        PlayerPrefs.SetInt("TutorialStartGameFromSelectAmmo", 1);
        PlayerPrefs.SetInt("MenuTutorial", 1);
    }
}
