/*
 * Lists crafting recipes and crafts the selected one. Start creates one entry for each recipe
 * whose result item, and then inventory record, is found in the CraftDbLoader, ItemDbLoader and
 * InventoryDbLoader data on "Database". It then shows the three core counts and checks whether the
 * selected recipe is affordable. The selection is shared state:
 * ThroughSceneVariables.g_nIDCraftSelected is set outside this class and read by every method
 * here. Craft spends the cores, raises the inventory count, saves the inventory and player data,
 * then refreshes the labels and the selected entry.
 */
using UnityEngine;
using UnityEngine.UI;

public class CraftFactoryLoader : MonoBehaviour {
    public GameObject g_goCraft;
    public GameObject g_goScrollView;
    public Sprite[] g_srIconItemList;

	// Use this for initialization
	void Start () {
        LoadList();
        UpdateNumberCores();
	}

    /// <summary>
    /// Writes the three core totals to the NumberCore labels, then checks the selected recipe's
    /// cost. ButtonCraft is only ever switched off here; this method never sets it back to
    /// interactable.
    /// </summary>
    public void UpdateNumberCores()
    {
        GameObject goNumberCore = transform.Find("NumberCore").gameObject;
        goNumberCore.transform.Find("NumberCore1").GetComponent<Text>().text = ThroughSceneVariables.g_nCore1.ToString();
        goNumberCore.transform.Find("NumberCore2").GetComponent<Text>().text = ThroughSceneVariables.g_nCore2.ToString();
        goNumberCore.transform.Find("NumberCore3").GetComponent<Text>().text = ThroughSceneVariables.g_nCore3.ToString();

        GameObject goDatabase = GameObject.Find("Database");
        CraftDb[] arCrafts = goDatabase.GetComponent<CraftDbLoader>().m_oCraftDbList.CraftDbList;
        foreach (CraftDb dbCraft in arCrafts)
        {
            if (dbCraft.IDCraft == ThroughSceneVariables.g_nIDCraftSelected)
            {
                // Any single core short is enough to disable the button. Example: a cost of 2/0/1
                // with 5/0/0 held fails on core 3, because 0 < 1.
                if (ThroughSceneVariables.g_nCore1 < dbCraft.Core1 ||
                ThroughSceneVariables.g_nCore2 < dbCraft.Core2 ||
                ThroughSceneVariables.g_nCore3 < dbCraft.Core3)
                {
                    GameObject.Find("ButtonCraft").GetComponent<Button>().interactable = false;
                }
            }
        }
    }

    /// <summary>
    /// A recipe whose result item is missing from the item list creates no entry. A recipe with an
    /// item but no inventory record gets an entry and an icon, but SetupCraft is never called for
    /// it.
    /// </summary>
    private void LoadList()
    {
        GameObject goDatabase = GameObject.Find("Database");
        CraftDb[] arCrafts = goDatabase.GetComponent<CraftDbLoader>().m_oCraftDbList.CraftDbList;
        ItemDb[] arItems = goDatabase.GetComponent<ItemDbLoader>().m_oItemDbList.ItemDbList;
        InventoryDb[] arInventories = goDatabase.GetComponent<InventoryDbLoader>().m_oInventoryDbList.InventoryDbList;
        foreach (CraftDb dbCraft in arCrafts)
        {
            foreach (ItemDb dbItem in arItems)
            {
                if (dbCraft.IDItemResult == dbItem.IDItem)
                {
                    GameObject goCraft = Instantiate(g_goCraft, g_goScrollView.transform);
                    // The icon is set only when the item ID is inside the sprite array and that
                    // slot holds a sprite, since a Unity object reads as false when unassigned.
                    if (dbItem.IDItem < g_srIconItemList.Length && g_srIconItemList[dbItem.IDItem])
                    {
                        goCraft.GetComponent<CraftPrefabController>().SetupIcon(g_srIconItemList[dbItem.IDItem]);
                    }
                    // SetupCraft is called once for each inventory record that has the result
                    // item's ID.
                    foreach(InventoryDb dbIven in arInventories)
                    {
                        if(dbItem.IDItem == dbIven.IDItem)
                        {
                            goCraft.GetComponent<CraftPrefabController>().SetupCraft(dbCraft, dbItem, dbIven);
                        }
                    }
                    
                }
            }
        }
    }

    /// <summary>
    /// ButtonCraft: spends the selected recipe's cores, adds its result to the inventory, saves and
    /// redraws.
    /// </summary>
    public void Craft()
    {
        CraftPrefabController oCraft = SelectedCraft();
        ThroughSceneVariables.g_nCore1 -= oCraft.g_dbCraft.Core1;
        ThroughSceneVariables.g_nCore2 -= oCraft.g_dbCraft.Core2;
        ThroughSceneVariables.g_nCore3 -= oCraft.g_dbCraft.Core3;
        // The result count is added to the inventory record held by the entry. The inventory
        // loader is saved first, then the player data that carries the core totals.
        oCraft.g_dbInventory.Count += oCraft.g_dbCraft.ResultCount;
        GameObject.Find("Database").GetComponent<InventoryDbLoader>().Save();
        GameObject.Find("GameInterupt").GetComponent<GameInterruptController>().SavePlayerDb();
        // This runs after the cores are spent, so the labels show the new totals and the button is
        // disabled if the same recipe is no longer affordable.
        UpdateNumberCores();
        UpdateList();
    }

    /// <summary>
    /// ButtonEquipItemByCraft: equips the selected recipe's result item, as the support shop does.
    /// </summary>
    public void EquipItem()
    {
        SupportShopLoader.Equip(SelectedCraft().g_dbItem.IDItem);
    }

    // The list entry of the selected recipe.
    private CraftPrefabController SelectedCraft()
    {
        // Returns the first child whose recipe ID equals the selected ID, or null when none
        // matches.
        foreach (Transform tfChild in g_goScrollView.transform)
        {
            if (tfChild.GetComponent<CraftPrefabController>().g_dbCraft.IDCraft == ThroughSceneVariables.g_nIDCraftSelected)
            {
                return tfChild.GetComponent<CraftPrefabController>();
            }
        }
        return null;
    }

    /// <summary>
    /// Refreshes only the selected entries. It looks up the recipe, its result item and the
    /// inventory record again by ID and re-runs SetupCraft, so the entry shows the count raised by
    /// Craft.
    /// </summary>
    public void UpdateList()
    {
        GameObject goDatabase = GameObject.Find("Database");
        CraftDb[] arCrafts = goDatabase.GetComponent<CraftDbLoader>().m_oCraftDbList.CraftDbList;
        ItemDb[] arItems = goDatabase.GetComponent<ItemDbLoader>().m_oItemDbList.ItemDbList;
        InventoryDb[] arInventories = goDatabase.GetComponent<InventoryDbLoader>().m_oInventoryDbList.InventoryDbList;
        for (int i = 0; i < g_goScrollView.transform.childCount; i++)
        {
            GameObject goChild = g_goScrollView.transform.GetChild(i).gameObject;
            if (goChild.GetComponent<CraftPrefabController>().g_dbCraft.IDCraft == ThroughSceneVariables.g_nIDCraftSelected)
            {
                foreach (CraftDb dbCraft in arCrafts)
                {
                    if (dbCraft.IDCraft == goChild.GetComponent<CraftPrefabController>().g_dbCraft.IDCraft)
                    {
                        foreach (ItemDb dbItem in arItems)
                        {
                            if (dbItem.IDItem == goChild.GetComponent<CraftPrefabController>().g_dbCraft.IDItemResult)
                            {
                                foreach (InventoryDb dbIven in arInventories)
                                {
                                    if (dbIven.IDItem == goChild.GetComponent<CraftPrefabController>().g_dbCraft.IDItemResult)
                                    {
                                        goChild.GetComponent<CraftPrefabController>().SetupCraft(dbCraft, dbItem, dbIven);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}
