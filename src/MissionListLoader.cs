/*
 * Builds the mission list for the player's current level and marks finished missions. When every
 * mission of the level is finished, it advances the level, saves, and plays a timed hide, rebuild
 * and re-show. Start runs LoadList, CheckList and SortList in that order, because the check and
 * the sort read the entries LoadList creates. The level ID is shared with other scenes through
 * ThroughSceneVariables.
 */
using UnityEngine;
using UnityEngine.UI;

public class MissionListLoader : MonoBehaviour
{
    public GameObject g_goMission;
    public GameObject g_goScrollView;
    public GameObject g_goTitle;

    void Start()
    {
        LoadList();
        CheckList();
        SortList();
    }

    private void LoadList()
    {
        GameObject goDatabase = GameObject.Find("Database");

        LevelDb[] dbLevelList = goDatabase.GetComponent<LevelDbLoader>().m_oLevelDbList.LevelDbList;
        MissionDb[] dbMissionList = goDatabase.GetComponent<MissionDbLoader>().m_oMissionDbList.MissionDbList;

        // Clears entries from any earlier build so the rebuild after a level-up does not stack new
        // entries on old ones.
        foreach (Transform tfChild in g_goScrollView.transform)
        {
            Destroy(tfChild.gameObject);
        }

        GameObject goSelected = null;

        foreach (LevelDb oLevel in dbLevelList)
        {
            if (oLevel.IDLevel == ThroughSceneVariables.g_nIDLevel)
            {
                // Joins each mission of the level to its database record by IDMission; a mission
                // with no record gets no entry, and one with two matching records gets two.
                foreach (Mission oMission in oLevel.MissionList)
                {
                    foreach (MissionDb oMissionDb in dbMissionList)
                    {
                        if (oMissionDb.IDMission == oMission.IDMission)
                        {
                            GameObject goInstance = Instantiate(g_goMission, g_goScrollView.transform);

                            goInstance.GetComponent<MissionPrefabController>().SetupMission(oMission, oMissionDb);

                            if (oMission.MissionStatus == 1)
                            {
                                goInstance.GetComponent<Button>().interactable = false;
                                goInstance.transform.Find("Completed").gameObject.SetActive(true);
                            }

                            // Preselects the first mission not yet done, in list order, once the
                            // list is built so that every other entry shrinks.
                            if (!goSelected && oMission.MissionStatus == 0)
                            {
                                goSelected = goInstance;
                            }
                        }
                    }
                }
            }
        }

        if (goSelected)
        {
            goSelected.GetComponent<MissionPrefabController>().SelectMission();
        }

        // The title shows the level number, e.g. Day 3 for level 3.
        g_goTitle.GetComponent<Text>().text = "Day " + ThroughSceneVariables.g_nIDLevel;
    }

    private void CheckList()
    {
        int nCompletedCount = 0;

        foreach (Transform tfChild in g_goScrollView.transform)
        {
            if (tfChild.GetComponent<MissionPrefabController>().g_oMission.MissionStatus == 1)
            {
                nCompletedCount += 1;

                // This fires only when the completed count reaches the number of entries, which
                // means every entry is finished.
                if (nCompletedCount == tfChild.parent.childCount)
                {
                    ThroughSceneVariables.g_nIDLevel += 1;

                    GameObject.Find("GameInterupt").GetComponent<GameInterruptController>().SavePlayerDb();
                    
                    transform.Find("LevelUpBlur").gameObject.SetActive(true);
                    transform.Find("LevelUpBlur").GetComponent<Animator>().SetTrigger("tShow");

                    // The delays set the order: hide at 2 s, rebuild while hidden at 2.4 s, and
                    // show again with an interstitial ad at 2.5 s. These methods are invoked by
                    // name, so renaming them breaks this.
                    Invoke("HideMissionList", 2f);
                    Invoke("LoadList", 2.4f);
                    Invoke("ReShowMissionList", 2.5f);
                }
            }
        }
    }

    private void HideMissionList()
    {
        this.GetComponent<Animator>().SetBool("bIsShow", false);
    }

    private void ReShowMissionList()
    {
        this.GetComponent<Animator>().SetBool("bIsShow", true);

        transform.Find("LevelUpBlur").gameObject.SetActive(false);

        GameObject.Find("BannerAd").GetComponent<BannerAdController>().ShowInterstitialAd();
    }

    private void SortList()
    {
        // Moves finished missions to the end, because SetParent(null) and back makes a child the
        // last sibling. Moving child j shifts the next child into slot j, where this pass skips
        // it, so the pass repeats once per child. For example, finished, finished, open ends up as
        // open, finished, finished. Open missions keep their order.
        for (int i = 0; i < g_goScrollView.transform.childCount; i++)
        {
            for (int j = 0; j < g_goScrollView.transform.childCount; j++)
            {
                Transform tfChild = g_goScrollView.transform.GetChild(j);

                if (tfChild.GetComponent<MissionPrefabController>().g_oMission.MissionStatus == 1)
                {
                    tfChild.SetParent(null);
                    tfChild.SetParent(g_goScrollView.transform);
                }
            }
        }
    }
}
