/*
 * Shows one ammo-effect row and makes it the selection. SetupAmmoFX copies the record's name and
 * description and turns on an icon for each positive effect value. SelectAmmoFX stores the record
 * globally and highlights only this row. It then writes Status 1 to the matching database records
 * and 0 to the rest, saves, and may advance the tutorial.
 */
using UnityEngine;
using UnityEngine.UI;

public class AmmoFXPrefabController : MonoBehaviour
{
	public AmmoFXDb g_dbAmmoFXDb;

	public void SetupAmmoFX (AmmoFXDb p_dbAmmoFXDb)
	{
		g_dbAmmoFXDb = p_dbAmmoFXDb;
		transform.Find ("Name").GetComponent<Text> ().text = g_dbAmmoFXDb.NameFX;
		transform.Find ("Description").GetComponent<Text> ().text = g_dbAmmoFXDb.Description;
		// Icons are only switched on here, so a zero value leaves an icon as the prefab set it.
		if (g_dbAmmoFXDb.Slow > 0) {
			transform.Find ("IconSlow").gameObject.SetActive (true);
		}
		if (g_dbAmmoFXDb.Harras > 0) {
			transform.Find ("IconHarras").gameObject.SetActive (true);
		}
		if (g_dbAmmoFXDb.Stun > 0) {
			transform.Find ("IconStun").gameObject.SetActive (true);
		}
		if (g_dbAmmoFXDb.TimeLife > 0) {
			transform.Find ("IconPinball").gameObject.SetActive (true);
		}
	}

	public void SelectAmmoFX ()
	{
		ThroughSceneVariables.g_dbAmmoFXDb = g_dbAmmoFXDb;

		// Iterates the direct children of the parent, so every sibling row, this one included, is
		// cleared before this one is marked.
		foreach (Transform _tfSlot in transform.parent.GetComponentInChildren<Transform>()) {
			_tfSlot.Find ("Selected").gameObject.SetActive (false);
		}
		transform.Find ("Selected").gameObject.SetActive (true);

		SaveAmmoFXSelected ();

		// The tutorial step runs only inside the tutorial and while its PlayerPrefs key is 0,
		// which is also the default.
		if (GameObject.Find ("BlurTutorial") && PlayerPrefs.GetInt ("TutorialStartGameFromSelectAmmo", 0) == 0) {
			GameObject.Find ("BlurTutorial").GetComponent<TutorialSelectAmmoScene> ().TutorialStartGame ();
		}
	}

	private void SaveAmmoFXSelected ()
	{
		GameObject _goDatabase = GameObject.Find ("Database");
		// This Status is what AmmoListLoader reads to choose the row to preselect.
		AmmoFXDb[] _oAmmoFXDb = _goDatabase.GetComponent<AmmoFXDbLoader> ().m_oAmmoFXDbList.AmmoFXDbList;
		foreach (var _oDb in _oAmmoFXDb) {
			if (_oDb.IDFX == g_dbAmmoFXDb.IDFX) {
				_oDb.Status = 1;
			} else {
				_oDb.Status = 0;
			}
		}
		_goDatabase.GetComponent<AmmoFXDbLoader> ().Save ();
	}
}
