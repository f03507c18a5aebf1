using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;

public class BuyPackDialogController : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
		GameObject.Find ("ButtonConfirm").transform.Find ("Text").GetComponent<Text> ().text = ThroughSceneVariables.g_oPack.Price.ToString () + "$";

		// Gold packs are priced in the IAP currency and the button only becomes usable when the
		// IAP balance covers the price; other packs are always usable.
		if (ThroughSceneVariables.g_bIsGoldPack) {
			GameObject.Find ("ButtonConfirm").transform.Find ("IconDollar").gameObject.SetActive (false);
			GameObject.Find ("ButtonConfirm").transform.Find ("IconIAP").gameObject.SetActive (true);
			GameObject.Find ("ButtonConfirm").transform.Find ("Text").GetComponent<Text> ().text = ThroughSceneVariables.g_oPack.Price.ToString ();

			if (ThroughSceneVariables.g_nIAP >= ThroughSceneVariables.g_oPack.Price) {
				GameObject.Find ("ButtonConfirm").GetComponent<Button> ().interactable = true;
			}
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
	}
}
