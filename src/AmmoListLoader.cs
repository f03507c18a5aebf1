/*
 * On Start, creates one row under the scroll view for each ammo-effect record and selects each
 * record whose Status is 1.
 */
using UnityEngine;

public class AmmoListLoader : MonoBehaviour
{
	public GameObject g_goAmmoFX;

	public GameObject g_goScrollView;

	void Start ()
	{
		LoadList ();
	}

	private void LoadList ()
	{
		GameObject _goDatabase = GameObject.Find ("Database");
		AmmoFXDb[] _oAmmoFXDbs = _goDatabase.GetComponent<AmmoFXDbLoader> ().m_oAmmoFXDbList.AmmoFXDbList;
		foreach (var _oAmmoFXDb in _oAmmoFXDbs) {
			var _goNewAmmoFX = Instantiate (g_goAmmoFX, g_goScrollView.transform);
			_goNewAmmoFX.GetComponent<AmmoFXPrefabController> ().SetupAmmoFX (_oAmmoFXDb);
			if (_oAmmoFXDb.Status == 1) {
				// Selecting saves the database again, and if several records have Status 1, the
				// last one handled stays selected.
				_goNewAmmoFX.GetComponent<AmmoFXPrefabController> ().SelectAmmoFX ();
			}
		}
	}
}
