/*
 * Builds the support shop from the item database: each item of TypeItem 4 gets an entry paired
 * with its inventory record, and that record is created or clamped and saved as needed. Show
 * rebuilds the list and reselects the entry for ThroughSceneVariables.g_nIDItemSelected. Buying
 * redraws through Show, and equipping redraws through UpdateEquipedItem. The selected and equipped
 * item IDs are shared through ThroughSceneVariables.
 */
using UnityEngine;

public class SupportShopLoader : MonoBehaviour
{
    public GameObject g_goInventory;
    public GameObject g_goScrollView;
    public Sprite[] g_srIconItemList;

    void Start ()
    {
        Show();
	}

    public void Show()
    {
        LoadList();
        UpdateSelectedItem();
    }
    
    private void LoadList()
    {
        GameObject goDatabase = GameObject.Find("Database");
        ItemDb[] dbItemList = goDatabase.GetComponent<ItemDbLoader>().m_oItemDbList.ItemDbList;

        // Clears old entries so that Show can run again, as BuyItem does.
        foreach (Transform tfChild in g_goScrollView.transform)
        {
            Destroy(tfChild.gameObject);
        }

        foreach (ItemDb oItemDb in dbItemList)
        {
            if (oItemDb.TypeItem == 4)
            {
                // The inventory array is read again for every item, so a record appended for an
                // earlier item is seen when later items are matched.
                InventoryDbLoader oInventoryDbLoader = goDatabase.GetComponent<InventoryDbLoader>();
                InventoryDb[] dbInventoryList = oInventoryDbLoader.m_oInventoryDbList.InventoryDbList;
                InventoryDb dbInventory = new InventoryDb();

                bool bIsExisted = false;

                foreach (InventoryDb oInventoryDb in dbInventoryList)
                {
                    if (oInventoryDb.IDItem == oItemDb.IDItem)
                    {
                        // Clamps a stored count above the item's MaxCount and saves at once, e.g.
                        // 12 with a MaxCount of 10 becomes 10.
                        if (oInventoryDb.Count > oItemDb.MaxCount)
                        {
                            oInventoryDb.Count = oItemDb.MaxCount;
                            goDatabase.GetComponent<InventoryDbLoader>().Save();
                        }

                        // If several inventory records share the item ID, the last one is used.
                        dbInventory = oInventoryDb;
                        bIsExisted = true;
                    }
                }

                // With no record yet, this makes a count-0, unequipped record with IDInventory
                // equal to IDItem. It appends the record by copying the list into an array one
                // longer, then saves.
                if (!bIsExisted)
                {
                    dbInventory.Count = 0;
                    dbInventory.Equipt = 0;
                    dbInventory.IDInventory = oItemDb.IDItem;
                    dbInventory.IDItem = oItemDb.IDItem;
                    dbInventory.NameItem = oItemDb.NameItem;

                    InventoryDb[] dbInventoryListNew = new InventoryDb[dbInventoryList.Length + 1];

                    for (int j = 0; j < dbInventoryList.Length; j++)
                    {
                        dbInventoryListNew[j] = dbInventoryList[j];
                    }

                    dbInventoryListNew[dbInventoryListNew.Length - 1] = dbInventory;

                    goDatabase.GetComponent<InventoryDbLoader>().m_oInventoryDbList.InventoryDbList = dbInventoryListNew;
                    goDatabase.GetComponent<InventoryDbLoader>().Save();
                }
                
                GameObject goInstance = Instantiate(g_goInventory, g_goScrollView.transform);

                // Icons are indexed by IDItem itself, not IDItem minus one; an ID at or past the
                // array length, or an empty slot, skips SetupIcon.
                if (oItemDb.IDItem < g_srIconItemList.Length && g_srIconItemList[oItemDb.IDItem])
                {
                    goInstance.GetComponent<InventoryPrefabController>().SetupIcon(g_srIconItemList[oItemDb.IDItem]);
                }

                goInstance.GetComponent<InventoryPrefabController>().SetupInventory(dbInventory, oItemDb);
            }
        }
    }

    public void UpdateEquipedItem()
    {
        // Starts from 0 so that nothing counts as equipped when no entry is marked; if several are
        // marked, the last in list order wins.
        ThroughSceneVariables.g_nIDItemEquiped = 0;

        for (int i = 0; i < g_goScrollView.transform.childCount; i++)
        {
            Transform tfChild = g_goScrollView.transform.GetChild(i);

            if (tfChild.GetComponent<InventoryPrefabController>().g_dbInventory.Equipt == 1)
            {
                tfChild.Find("IconSelected").gameObject.SetActive(true);
                ThroughSceneVariables.g_nIDItemEquiped = tfChild.GetComponent<InventoryPrefabController>().g_dbInventory.IDItem;
            }
            else
            {
                tfChild.Find("IconSelected").gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// ButtonBuy: buys one of the selected item for its GoldUp, saves and rebuilds the list.
    /// </summary>
    public void BuyItem()
    {
        foreach (Transform tfChild in g_goScrollView.transform)
        {
            InventoryPrefabController oInventory = tfChild.GetComponent<InventoryPrefabController>();
            // Charges GoldUp and adds one to the count for each entry with the selected ID; saving
            // and the rebuild follow once the loop ends.
            if (oInventory.g_dbItem.IDItem == ThroughSceneVariables.g_nIDItemSelected)
            {
                ThroughSceneVariables.g_nGold -= oInventory.g_dbItem.GoldUp;
                oInventory.g_dbInventory.Count++;
            }
        }
        GameObject.Find("Database").GetComponent<InventoryDbLoader>().Save();
        GameObject.Find("GameInterupt").GetComponent<GameInterruptController>().SavePlayerDb();
        Show();
    }

    /// <summary>
    /// ButtonEquipItem: equips the selected item and marks it in the list.
    /// </summary>
    public void EquipItem()
    {
        Equip(ThroughSceneVariables.g_nIDItemSelected);
        UpdateEquipedItem();
    }

    /// <summary>
    /// Makes the item the only equipped one and the player's equipped item, and saves both; the
    /// craft factory's equip button equips through this too.
    /// </summary>
    public static void Equip(int p_nIDItem)
    {
        InventoryDbLoader oInventoryDbLoader = GameObject.Find("Database").GetComponent<InventoryDbLoader>();
        foreach (InventoryDb oInventoryDb in oInventoryDbLoader.m_oInventoryDbList.InventoryDbList)
        {
            // An ID with no inventory record leaves every record unequipped, yet it still becomes
            // the player's equipped item.
            oInventoryDb.Equipt = oInventoryDb.IDItem == p_nIDItem ? 1 : 0;
        }
        oInventoryDbLoader.Save();
        ThroughSceneVariables.g_nIDItemEquiped = p_nIDItem;
        GameObject.Find("GameInterupt").GetComponent<GameInterruptController>().SavePlayerDb();
    }

    public void UpdateSelectedItem()
    {
        for (int i = 0; i < g_goScrollView.transform.childCount; i++)
        {
            Transform tfChild = g_goScrollView.transform.GetChild(i);
            
            // Calls SelectInventory on each entry whose item matches the shared selected ID;
            // nothing is selected when no entry matches.
            if (tfChild.GetComponent<InventoryPrefabController>().g_dbInventory.IDItem == ThroughSceneVariables.g_nIDItemSelected)
            {
                tfChild.GetComponent<InventoryPrefabController>().SelectInventory();
            }
        }
    }
}
