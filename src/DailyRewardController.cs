/*
 * Once per instance, and only when PlayerPrefs "MenuTutorial" is 1, asks the canvas's
 * GameInterruptController to run CheckGoogleTime.
 */
using UnityEngine;

public class DailyRewardController : MonoBehaviour {
    public GameObject g_goCanvas;
    private bool m_bChecked;

	// Use this for initialization
	void Start () {
        if (!m_bChecked && PlayerPrefs.GetInt("MenuTutorial", 0) == 1)
        {
			g_goCanvas.GetComponent<GameInterruptController>().CheckGoogleTime();
            m_bChecked = true;
        }
	}
}
