using UnityEngine;
using UnityEngine.UI;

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
}
