/*
 * Shows one shop inventory row. SetupInventory fills in count, name and description from the
 * records, and SetupIcon sets the icon. SelectInventory records the selected item id, highlights
 * this row and sets the buy and equip buttons. Buy is turned on first, then the gold check and the
 * max-count check can each turn it off.
 */
using UnityEngine;
using UnityEngine.UI;

public class InventoryPrefabController : MonoBehaviour
{
	public InventoryDb g_dbInventory;
	public ItemDb g_dbItem;

	public void SetupInventory (InventoryDb p_dbInventory, ItemDb p_dbItem)
	{
		g_dbInventory = p_dbInventory;
		g_dbItem = p_dbItem;

		transform.Find ("Count").GetComponent<Text> ().text = g_dbInventory.Count + "/" + g_dbItem.MaxCount;
		transform.Find ("ItemName").GetComponent<Text> ().text = g_dbItem.NameItem.ToString ();
		transform.Find ("ItemDescription").GetComponent<Text> ().text = g_dbItem.Description.ToString ();
	}

	public void SetupIcon (Sprite p_spIcon)
	{
		transform.Find ("IconItem").GetComponent<Image> ().sprite = p_spIcon;
		transform.Find ("IconItem").GetComponent<Image> ().SetNativeSize ();
	}

	public void SelectInventory ()
	{
		ThroughSceneVariables.g_nIDItemSelected = g_dbItem.IDItem;
		GameObject.Find ("ButtonBuy").GetComponent<Button> ().interactable = true;
		// Equip is enabled only for an owned item that is not yet equipped.
		if (g_dbInventory.Count > 0 && g_dbInventory.Equipt == 0) {
			GameObject.Find ("ButtonEquipItem").GetComponent<Button> ().interactable = true;
		} else {
			GameObject.Find ("ButtonEquipItem").GetComponent<Button> ().interactable = false;
		}

		// Iterates the parent's direct children, so every row's highlight is cleared first.
		foreach (Transform _tfSlot in transform.parent.GetComponentInChildren<Transform>()) {
			_tfSlot.Find ("IconSelected").gameObject.SetActive (false);
		}
		transform.Find ("IconSelected").gameObject.SetActive (true);

		GameObject.Find ("ButtonBuy").transform.Find ("Text").GetComponent<Text> ().text = g_dbItem.GoldUp.ToString ();
		// With 300 gold and a price of 500, Buy is disabled and the price turns red; otherwise the
		// price is yellow.
		if (ThroughSceneVariables.g_nGold < g_dbItem.GoldUp) {
			GameObject.Find ("ButtonBuy").GetComponent<Button> ().interactable = false;
			GameObject.Find ("ButtonBuy").transform.Find ("Text").GetComponent<Text> ().color = Color.red;
		} else {
			GameObject.Find ("ButtonBuy").transform.Find ("Text").GetComponent<Text> ().color = Color.yellow;
		}

		// Runs after the gold check, so at the cap "Max" replaces the price text, e.g. at 10/10.
		if (g_dbInventory.Count >= g_dbItem.MaxCount) {
			GameObject.Find ("ButtonBuy").GetComponent<Button> ().interactable = false;
			GameObject.Find ("ButtonBuy").transform.Find ("Text").GetComponent<Text> ().color = Color.red;
			GameObject.Find ("ButtonBuy").transform.Find ("Text").GetComponent<Text> ().text = "Max";
		}

		// The Selected mark on the equip button reflects this item's equipped state.
		if (g_dbInventory.Equipt == 1) {
			GameObject.Find ("ButtonEquipItem").transform.Find ("Selected").gameObject.SetActive (true);
		} else {
			GameObject.Find ("ButtonEquipItem").transform.Find ("Selected").gameObject.SetActive (false);
		}
	}
}
