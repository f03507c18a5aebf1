using UnityEngine;

/// <summary>
/// Fills the gear shop list and shows only the preview sprite of the active character.
/// </summary>
public class GearShopLoader : MonoBehaviour
{
    public GameObject g_goMC;
    public GameObject g_goScrollView;
    public Sprite[] g_srIconMCList;

    void Start()
    {
        LoadList();
        UpdateSelectedMC();
    }

    private void LoadList()
    {
        GameObject goDatabase = GameObject.Find("Database");

        MCDb[] dbMCList = goDatabase.GetComponent<MCDbLoader>().m_oMCDbList.MCDbList;

        foreach (MCDb oMC in dbMCList)
        {
            GameObject goInstance = Instantiate(g_goMC, g_goScrollView.transform);

            // IDs are 1-based while the sprite array is 0-based; a missing or null icon leaves the
            // prefab's default.
            if (oMC.IDMC <= g_srIconMCList.Length && g_srIconMCList[oMC.IDMC - 1])
            {
                goInstance.GetComponent<MCPrefabController>().SetupIcon(g_srIconMCList[oMC.IDMC - 1]);
            }

            goInstance.GetComponent<MCPrefabController>().SetupMC(oMC);
        }
    }

    public void UpdateSelectedMC()
    {
        Transform tfPreview = GameObject.Find("MCPreview").transform;

        tfPreview.Find("MC1").gameObject.SetActive(false);
        tfPreview.Find("MC2").gameObject.SetActive(false);
        tfPreview.Find("MC3").gameObject.SetActive(false);

        // Expects a child named "MC" plus the ID, such as MC2 for ID 2.
        tfPreview.Find("MC" + ThroughSceneVariables.g_nIDMC.ToString()).gameObject.SetActive(true);
    }

    /// <summary>
    /// ButtonMCPrice: buys the pending character, then puts it in use as ButtonMCSelect does.
    /// </summary>
    public void BuyMC()
    {
        BuySelectedMC();
        UseMC();
    }

    /// <summary>
    /// ButtonMCSelect: the pending character becomes the one in use, if it is unlocked.
    /// </summary>
    public void UseMC()
    {
        if (ThroughSceneVariables.g_oMCSellected.UnlockStatus == 1)
        {
            ThroughSceneVariables.g_nIDMC = ThroughSceneVariables.g_oMCSellected.IDMC;
            GameObject.Find("GameInterupt").GetComponent<GameInterruptController>().SavePlayerDb();
            UpdateSelectedMC();
        }
    }

    /// <summary>
    /// Buys the pending character, g_oMCSellected, if it is locked and the player has its price as
    /// the price buttons show it (the IAP price when it has one, else the gold price): unlocks it and
    /// saves the characters. Both price buttons buy here, then put the bought one in use, which saves
    /// the player.
    /// </summary>
    public static void BuySelectedMC()
    {
        MCDb dbMC = ThroughSceneVariables.g_oMCSellected;
        if (dbMC.UnlockStatus == 1 || (dbMC.IAPPrice > 0 ? dbMC.IAPPrice > ThroughSceneVariables.g_nIAP : dbMC.GoldPrice > ThroughSceneVariables.g_nGold))
        {
            return;
        }

        if (dbMC.IAPPrice > 0)
        {
            ThroughSceneVariables.g_nIAP -= dbMC.IAPPrice;
        }
        else
        {
            ThroughSceneVariables.g_nGold -= dbMC.GoldPrice;
        }
        dbMC.UnlockStatus = 1;
        GameObject.Find("Database").GetComponent<MCDbLoader>().Save();
    }
}
