/*
 * Shows one playable character row. SetupMC fills in the name and marks the row if it is the
 * current character. SelectMC sets up the price button and select button, highlights this row,
 * shows the matching preview model and stores the record as g_oMCSellected. The preview expects
 * IDMC values 1 to 3.
 */
using UnityEngine;
using UnityEngine.UI;

public class MCPrefabController : MonoBehaviour
{
	public MCDb g_dbMC;

	public void SetupMC (MCDb p_dbMC)
	{
		g_dbMC = p_dbMC;

		transform.Find ("Name").GetComponent<Text> ().text = g_dbMC.NameMC;

		// Only marks the current character; the mark is never cleared here.
		if (g_dbMC.IDMC == ThroughSceneVariables.g_nIDMC) {
			transform.Find ("Selected").gameObject.SetActive (true);
		}
	}

	public void SetupIcon (Sprite p_spIcon)
	{
		transform.Find ("Icon").GetComponent<Image> ().sprite = p_spIcon;
		transform.Find ("Icon").GetComponent<Image> ().SetNativeSize ();
	}

	public void SelectMC ()
	{
		GameObject _goButtonMCPrice = GameObject.Find ("ButtonMCPrice");
		GameObject _goButtonMCSelect = GameObject.Find ("ButtonMCSelect");

		_goButtonMCPrice.GetComponent<Button> ().interactable = true;
		_goButtonMCPrice.transform.Find ("NotSelect").gameObject.SetActive (false);

		// An unlocked character shows "Unlocked" and hides the price and both currency icons.
		if (g_dbMC.UnlockStatus == 1) {
			_goButtonMCPrice.transform.Find ("Unlocked").gameObject.SetActive (true);
			_goButtonMCPrice.transform.Find ("Value").gameObject.SetActive (false);
			_goButtonMCPrice.transform.Find ("IconGold").gameObject.SetActive (false);
			_goButtonMCPrice.transform.Find ("IconIAP").gameObject.SetActive (false);
		} else {
			_goButtonMCPrice.transform.Find ("Unlocked").gameObject.SetActive (false);
			_goButtonMCPrice.transform.Find ("Value").gameObject.SetActive (true);
			if (g_dbMC.GoldPrice > 0) {
				_goButtonMCPrice.transform.Find ("IconGold").gameObject.SetActive (true);
				_goButtonMCPrice.transform.Find ("IconIAP").gameObject.SetActive (false);
				_goButtonMCPrice.transform.Find ("Value").GetComponent<Text> ().text = g_dbMC.GoldPrice.ToString ();

			} 
			// Checked after the gold price, so when both prices are set the IAP price wins: gold
			// 1000 and IAP 5 shows 5 with the IAP icon.
			if (g_dbMC.IAPPrice > 0) {
				_goButtonMCPrice.transform.Find ("IconGold").gameObject.SetActive (false);
				_goButtonMCPrice.transform.Find ("IconIAP").gameObject.SetActive (true);
				_goButtonMCPrice.transform.Find ("Value").GetComponent<Text> ().text = g_dbMC.IAPPrice.ToString ();
			}
		}

		// The select button's mark is on only when this row is the current character.
		if (ThroughSceneVariables.g_nIDMC == g_dbMC.IDMC) {
			_goButtonMCSelect.transform.Find ("Selected").gameObject.SetActive (true);
		} else {
			_goButtonMCSelect.transform.Find ("Selected").gameObject.SetActive (false);
		}

		// Iterates the parent's direct children, so only this row stays highlighted.
		foreach (Transform _tfSlot in transform.parent.GetComponentInChildren<Transform>()) {
			_tfSlot.Find ("Selected").gameObject.SetActive (false);
		}
		transform.Find ("Selected").gameObject.SetActive (true);

		UpdateMCPreview ();
		ThroughSceneVariables.g_oMCSellected = g_dbMC;
	}

	private void UpdateMCPreview ()
	{
		Transform _tfPreport = GameObject.Find ("MCPreview").transform;
		_tfPreport.Find ("MC1").gameObject.SetActive (false);
		_tfPreport.Find ("MC2").gameObject.SetActive (false);
		_tfPreport.Find ("MC3").gameObject.SetActive (false);
		// Only MC1 to MC3 are hidden first; an IDMC outside 1 to 3 finds no child and the call
		// fails.
		_tfPreport.Find ("MC" + g_dbMC.IDMC.ToString ()).gameObject.SetActive (true);
	}
}
