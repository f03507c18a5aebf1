/*
 * Runs a six-step in-game tutorial once, remembered through the IngameTutorial PlayerPrefs key.
 * Update waits out g_fTutorialCounter with the overlay hidden, then shows the overlay and calls
 * the step matching m_nTutorialIndex. Each step places a copy of one control under g_goButtons,
 * sets the guide text and pauses the game with timeScale 0. NextTutorial removes the copies,
 * advances the index, restores time and waits a second before the next step; after step six it
 * stores the key and destroys the object.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorialGamePlay : MonoBehaviour {
	public GameObject g_goButtons;
	public GameObject g_goMovehub;
	public GameObject g_goPowerHub;
	public GameObject g_goSkillHub;
	public GameObject g_goButtonFire;
	public GameObject g_goButtonSkillDamage;
	public GameObject g_goButtonSkillSpeed;
	public GameObject g_goButtonSkillArmor;

	/// <summary>
	/// Seconds left before the next step appears: set to 2 for the first step and to 1 between
	/// steps.
	/// </summary>
	public float g_fTutorialCounter;

	private int m_nTutorialIndex = 1;
	/// <summary>
	/// Each flag keeps its step from being rebuilt every frame while the index still points at it.
	/// </summary>
	private bool m_bTutorial1;
	private bool m_bTutorial2;
	private bool m_bTutorial3;
	private bool m_bTutorial4;
	private bool m_bTutorial5;
	private bool m_bTutorial6;
	// Use this for initialization
	void Start () {
		g_fTutorialCounter = 2;
	}
	
	// Update is called once per frame
	void Update () {
		if (PlayerPrefs.GetInt("IngameTutorial",0)==0) {
			// Time.deltaTime is scaled, so this countdown advances only while the game is not
			// paused.
			if (g_fTutorialCounter>0) {
				g_fTutorialCounter-=(Time.deltaTime);
			}
			if (g_fTutorialCounter<=0) {
				GetComponent<Image> ().enabled = true;
				transform.Find ("Guide").gameObject.SetActive (true);
				if (!m_bTutorial1 && m_nTutorialIndex == 1) {
					TutorialMoveHub ();
					m_bTutorial1 = true;
				}
				if (!m_bTutorial2 && m_nTutorialIndex == 2) {
					TutorialButtonFire ();
					m_bTutorial2 = true;
				}
				if (!m_bTutorial3 && m_nTutorialIndex == 3) {
					TutorialPowerHub ();
					m_bTutorial3 = true;
				}
				if (!m_bTutorial4 && m_nTutorialIndex == 4) {
					TutorialSkillDamage ();
					m_bTutorial4 = true;
				}
				if (!m_bTutorial5 && m_nTutorialIndex == 5) {
					TutorialSkillSpeed ();
					m_bTutorial5 = true;
				}
				if (!m_bTutorial6 && m_nTutorialIndex == 6) {
					TutorialSkillArmor ();
					m_bTutorial6 = true;
				}
			} else {
				GetComponent<Image>().enabled = false;
				transform.Find("Guide").gameObject.SetActive(false);
			}
		} else {
			// Once the key is 1, the object removes itself, including on any later load with the
			// key already set.
			Destroy(this.gameObject);
		}
	}

	public void NextTutorial () {
		// Copies from the current step are destroyed on every call, even when the index does not
		// advance.
		foreach (Transform l_child in g_goButtons.GetComponentInChildren<Transform>()) {
			Destroy (l_child.gameObject);
		}

		// Calls that arrive while the overlay image is off, during the countdown, remove the
		// copies but do not advance the index.
		if (GetComponent<Image> ().isActiveAndEnabled) {
			m_nTutorialIndex++;
			g_fTutorialCounter = 1f;
			Time.timeScale = 1;
			// Index 7 means all six steps are done, and saving 1 keeps the tutorial from running
			// again.
			if (m_nTutorialIndex == 7) {
				PlayerPrefs.SetInt("IngameTutorial",1);
				Destroy (this.gameObject);
			}
		}
	}

	public void TutorialMoveHub () {
		GameObject l_goMovehub = Instantiate(g_goMovehub,g_goMovehub.transform.position,Quaternion.identity,g_goButtons.transform);
		l_goMovehub.transform.Find ("MoveLeft").GetComponent<Button> ().onClick.RemoveAllListeners ();
		// Clearing first leaves NextTutorial as the only listener added at runtime on this copy.
		l_goMovehub.transform.Find ("MoveLeft").GetComponent<Button> ().onClick.AddListener (NextTutorial);
		l_goMovehub.transform.Find ("MoveRight").GetComponent<Button> ().onClick.RemoveAllListeners ();
		l_goMovehub.transform.Find ("MoveRight").GetComponent<Button> ().onClick.AddListener (NextTutorial);
		transform.Find("Guide").GetComponent<Text>().text = "Press and hold to move";
		Time.timeScale = 0;
	}

	public void TutorialPowerHub () {
		GameObject l_goPowerHub = Instantiate(g_goPowerHub,g_goPowerHub.transform.position,Quaternion.identity,g_goButtons.transform);
		// This step wires no NextTutorial listener onto its copy; it activates the Guide's Button
		// child instead.
		transform.Find ("Guide").Find ("Button").gameObject.SetActive (true);
		transform.Find("Guide").GetComponent<Text>().text = "This is your bullet hold power, the longer the distance";
		Time.timeScale = 0;
	}

	public void TutorialButtonFire () {
		GameObject l_goButtonFire = Instantiate(g_goButtonFire,g_goButtonFire.transform.position,Quaternion.identity,g_goButtons.transform);
		l_goButtonFire.GetComponent<Button> ().onClick.RemoveAllListeners ();
		l_goButtonFire.GetComponent<Button> ().onClick.AddListener (NextTutorial);
		transform.Find("Guide").GetComponent<Text>().text = "Press, hold and parole to fire";
		Time.timeScale = 0;
	}

	public void TutorialSkillDamage () {
		GameObject l_goButtonSkill = Instantiate(g_goButtonSkillDamage,g_goButtonSkillDamage.transform.position,Quaternion.identity,g_goButtons.transform);
		l_goButtonSkill.GetComponent<Button> ().onClick.RemoveAllListeners ();
		l_goButtonSkill.GetComponent<Button> ().onClick.AddListener (NextTutorial);
		Time.timeScale = 0;
		transform.Find("Guide").GetComponent<Text>().text = "Press to make many turn of special fire";
	}
	public void TutorialSkillSpeed () {
		GameObject l_goButtonSkill = Instantiate(g_goButtonSkillSpeed,g_goButtonSkillSpeed.transform.position,Quaternion.identity,g_goButtons.transform);
		l_goButtonSkill.GetComponent<Button> ().onClick.RemoveAllListeners ();
		l_goButtonSkill.GetComponent<Button> ().onClick.AddListener (NextTutorial);
		Time.timeScale = 0;
		transform.Find("Guide").GetComponent<Text>().text = "Press to increase your movement speed";
	}
	public void TutorialSkillArmor () {
		GameObject l_goButtonSkill = Instantiate(g_goButtonSkillArmor,g_goButtonSkillArmor.transform.position,Quaternion.identity,g_goButtons.transform);
		l_goButtonSkill.GetComponent<Button> ().onClick.RemoveAllListeners ();
		l_goButtonSkill.GetComponent<Button> ().onClick.AddListener (NextTutorial);
		Time.timeScale = 0;
		transform.Find("Guide").GetComponent<Text>().text = "Press to reduce damages in effect duration";
	}
}
