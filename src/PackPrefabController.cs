/*
 * Shows one purchasable pack and, when it is chosen, passes it to the buy button. SetupPack stores
 * the pack and its gold flag and fills in the icon and amount. SelectPack copies both into
 * ThroughSceneVariables and switches the buy button from its placeholder to the price with one of
 * two currency icons. It then clears the Selected mark in both pack zones before marking this
 * card.
 */
using UnityEngine;
using UnityEngine.UI;

public class PackPrefabController : MonoBehaviour {
	public PackDb g_oPack;
	public bool g_bIsGoldPack;
	
	public void SetupPack (PackDb p_oPack,Sprite p_spIcon,bool p_bIsGoldPack) {
		g_oPack = p_oPack;
		g_bIsGoldPack = p_bIsGoldPack;
		transform.Find("Icon").GetComponent<Image>().sprite = p_spIcon;
		transform.Find("Icon").GetComponent<Image>().SetNativeSize();
		transform.Find("Value").GetComponent<Text>().text = "+"+g_oPack.Count.ToString();
	}
	
	public void SelectPack () {
		ThroughSceneVariables.g_oPack = g_oPack;
		ThroughSceneVariables.g_bIsGoldPack = g_bIsGoldPack;
		Transform l_tfBuyPack = GameObject.Find("ButtonBuyPack").transform;
		l_tfBuyPack.GetComponent<Button>().interactable = true;
		l_tfBuyPack.Find("NotSelect").gameObject.SetActive(false);
		l_tfBuyPack.Find("Value").gameObject.SetActive(true);
		if (g_bIsGoldPack) {
			l_tfBuyPack.Find("IconIAP").gameObject.SetActive(true);
			l_tfBuyPack.Find("IconDollar").gameObject.SetActive(false);
		} else {
			l_tfBuyPack.Find("IconIAP").gameObject.SetActive(false);
			l_tfBuyPack.Find("IconDollar").gameObject.SetActive(true);
		}
		l_tfBuyPack.Find("Value").GetComponent<Text>().text = g_oPack.Price.ToString();
		// Both zones are searched from the grandparent, so only one pack stays selected across
		// gold and IAP packs; this card is cleared and then marked again.
		foreach(Transform l_goChild in transform.parent.parent.Find("GoldPackZone").GetComponentInChildren<Transform>()) {
			l_goChild.Find("Selected").gameObject.SetActive(false);
		}
		foreach(Transform l_goChild in transform.parent.parent.Find("IAPPackZone").GetComponentInChildren<Transform>()) {
			l_goChild.Find("Selected").gameObject.SetActive(false);
		}
		
		transform.Find("Selected").gameObject.SetActive(true);
	}
	
	private void ShowAd () {
		GameObject.Find("AdManager").GetComponent<AdController>().ShowAd(string.Empty);
	}
}
