/*
 * Sets up the equipped item's button and keeps its count label in step with the inventory. Start
 * puts the item's sprite on the button, its parent and the highlight, and disables and hides the
 * button and its parent when the equipped ID is 0. Update then polls the inventory each frame for
 * as long as the button stays interactable.
 */
using UnityEngine;
using UnityEngine.UI;

public class SkillBoardController : MonoBehaviour {
	public Sprite[] g_arIconItemList;
	public Sprite[] g_arIconSkillMCList;
	public GameObject g_goButtonItem;
	// Use this for initialization
	void Start () {
		// The equipped item ID indexes the icon array directly, so slot 0 belongs to ID 0 and the
		// array must cover every ID in use.
		g_goButtonItem.GetComponent<Image>().sprite = g_arIconItemList[ThroughSceneVariables.g_nIDItemEquiped];
		g_goButtonItem.transform.parent.GetComponent<Image>().sprite = g_arIconItemList[ThroughSceneVariables.g_nIDItemEquiped];
		GameObject.Find("HighLightItemUsed").GetComponent<Image>().sprite = g_arIconItemList[ThroughSceneVariables.g_nIDItemEquiped];
		GameObject.Find("HighLightItemUsed").GetComponent<Image>().SetNativeSize();

		g_goButtonItem.GetComponent<Image>().SetNativeSize();
		g_goButtonItem.transform.parent.GetComponent<Image>().SetNativeSize();

		if (ThroughSceneVariables.g_nIDItemEquiped==0) {
			g_goButtonItem.GetComponent<Button>().interactable = false;
			g_goButtonItem.transform.parent.gameObject.SetActive (false);
			g_goButtonItem.SetActive (false);
		}
	}
	
	// Update is called once per frame
	void Update () {
		if (g_goButtonItem.GetComponent<Button>().interactable) {
			GameObject l_oDBObject = GameObject.Find("Database");
			InventoryDb[] l_arDbInventoryList = l_oDBObject.GetComponent<InventoryDbLoader>().m_oInventoryDbList.InventoryDbList;
			GameObject.Find("ItemCount").GetComponent<Text>().text = string.Empty;
			foreach (InventoryDb l_dbInventory in l_arDbInventoryList) {
				if (l_dbInventory.IDItem==ThroughSceneVariables.g_nIDItemEquiped) {
					GameObject.Find("ItemCount").GetComponent<Text>().text = l_dbInventory.Count.ToString();
					// A count of 0 disables the button, which also ends this polling; with no
					// matching entry, the label stays empty.
					if (l_dbInventory.Count==0) {
						g_goButtonItem.GetComponent<Button>().interactable = false;
					}
				}
			}
		}
	}
}
