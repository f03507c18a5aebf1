using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;

public class BuyPackDialogController : MonoBehaviour
{
	// Loads each time the dialog is shown, and again after a buy.
	void OnEnable ()
	{
		GameObject.Find ("ButtonConfirm").transform.Find ("Text").GetComponent<Text> ().text = ThroughSceneVariables.g_oPack.Price.ToString () + "$";

		// Gold packs are priced in the IAP currency and the button only becomes usable when the
		// IAP balance covers the price; other packs are always usable.
		GameObject.Find ("ButtonConfirm").transform.Find ("IconDollar").gameObject.SetActive (!ThroughSceneVariables.g_bIsGoldPack);
		GameObject.Find ("ButtonConfirm").transform.Find ("IconIAP").gameObject.SetActive (ThroughSceneVariables.g_bIsGoldPack);
		if (ThroughSceneVariables.g_bIsGoldPack) {
			GameObject.Find ("ButtonConfirm").transform.Find ("Text").GetComponent<Text> ().text = ThroughSceneVariables.g_oPack.Price.ToString ();

			GameObject.Find ("ButtonConfirm").GetComponent<Button> ().interactable = ThroughSceneVariables.g_nIAP >= ThroughSceneVariables.g_oPack.Price;
		} else {
			GameObject.Find ("ButtonConfirm").GetComponent<Button> ().interactable = true;
		}
	}

	/// <summary>
	/// ButtonConfirm: a gold pack is paid with its Price in IAP and adds its Count of gold; a store
	/// pack is paid with real money through the store and, once paid, adds its Count of IAP.
	/// </summary>
	public void BuyPack ()
	{
		if (ThroughSceneVariables.g_bIsGoldPack) {
			ThroughSceneVariables.g_nIAP -= ThroughSceneVariables.g_oPack.Price;
			ThroughSceneVariables.g_nGold += ThroughSceneVariables.g_oPack.Count;
		} else if (Billing.Pay (ThroughSceneVariables.g_oPack.Price)) {
			ThroughSceneVariables.g_nIAP += ThroughSceneVariables.g_oPack.Count;
		}
		GameObject.Find ("GameInterupt").GetComponent<GameInterruptController> ().SavePlayerDb ();
		OnEnable ();
	}
}
