/*
 * Shows one crafting recipe row. SetupCraft stores the recipe, item and inventory records and
 * fills in the result count, owned/max count, name and three core costs. SetupIcon sets the icon
 * at its native size. SelectCraft records the selected recipe id, highlights this row and sets the
 * craft and equip buttons from the stored records and global core amounts.
 */
using UnityEngine;
using UnityEngine.UI;

public class CraftPrefabController : MonoBehaviour
{
	public CraftDb g_dbCraft;
	public ItemDb g_dbItem;
	public InventoryDb g_dbInventory;

	public void SetupCraft (CraftDb p_dbCraft, ItemDb p_dbItem, InventoryDb p_dbInventory)
	{
		g_dbCraft = p_dbCraft;
		g_dbItem = p_dbItem;
		g_dbInventory = p_dbInventory;

		transform.Find ("CountResult").GetComponent<Text> ().text = "+" + p_dbCraft.ResultCount.ToString ();
		// Shows owned over maximum, e.g. "3/10".
		transform.Find ("CurrentCount").GetComponent<Text> ().text = g_dbInventory.Count.ToString() +"/" +  p_dbItem.MaxCount.ToString ();
		transform.Find ("NameItem").GetComponent<Text> ().text = g_dbItem.NameItem;
		transform.Find ("NumberCore1").GetComponent<Text> ().text = g_dbCraft.Core1.ToString();
		transform.Find ("NumberCore2").GetComponent<Text> ().text = g_dbCraft.Core2.ToString();
		transform.Find ("NumberCore3").GetComponent<Text> ().text = g_dbCraft.Core3.ToString();

	}

	public void SetupIcon (Sprite p_spIcon)
	{
		transform.Find ("IconItem").GetComponent<Image> ().sprite = p_spIcon;
		transform.Find ("IconItem").GetComponent<Image> ().SetNativeSize ();
	}

	public void SelectCraft ()
	{
		ThroughSceneVariables.g_nIDCraftSelected = g_dbCraft.IDCraft;
		// Enabled first so that the core check further down can turn it off.
		GameObject.Find ("ButtonCraft").GetComponent<Button> ().interactable = true;
		// Equip is offered only for an item that is owned and not already equipped.
		if (g_dbInventory.Count>0 && g_dbInventory.Equipt==0) {
			GameObject.Find ("ButtonEquipItemByCraft").GetComponent<Button> ().interactable = true;
		}else{
		GameObject.Find ("ButtonEquipItemByCraft").GetComponent<Button> ().interactable = false;
		}

		// Visits the parent's direct children, so every row's highlight is cleared before this one
		// is set.
		foreach (Transform _tfSlot in transform.parent.GetComponentInChildren<Transform>()) {
			_tfSlot.Find ("IconSelected").gameObject.SetActive (false);
		}
		transform.Find ("IconSelected").gameObject.SetActive (true);

		// Crafting is disabled if any core is short: holding 5, 2 and 0 against costs 3, 3 and 0
		// fails on core 2.
		if (ThroughSceneVariables.g_nCore1<g_dbCraft.Core1
			||ThroughSceneVariables.g_nCore2<g_dbCraft.Core2
			||ThroughSceneVariables.g_nCore3<g_dbCraft.Core3) {
			GameObject.Find ("ButtonCraft").GetComponent<Button> ().interactable = false;
		}


		// The Selected mark on the equip button shows whether this item is equipped.
		if (g_dbInventory.Equipt == 1) {
			GameObject.Find ("ButtonEquipItemByCraft").transform.Find ("Selected").gameObject.SetActive (true);
		} else {
			GameObject.Find ("ButtonEquipItemByCraft").transform.Find ("Selected").gameObject.SetActive (false);
		}
	}
}
