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
}
