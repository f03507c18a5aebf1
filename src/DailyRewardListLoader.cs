/*
 * Shows the daily reward calendar and hands out the current day's reward. LoadList fills each
 * child of "Rewards" with its icon, amount, given mark and today highlight, taking the data from
 * DailyRewardDbLoader. "Today" is the day equal to ThroughSceneVariables.g_nLogCount. GetReward
 * credits the matching reward to the shared totals, marks it given, saves both stores and redraws
 * through LoadList.
 */
using UnityEngine;
using UnityEngine.UI;

public class DailyRewardListLoader : MonoBehaviour {
    public GameObject g_goDailyReward;
    public GameObject g_goButtonReward;
    public Sprite[] g_srIconItemList;

	// Use this for initialization
	void Start () {
        LoadList();
	}

    private void LoadList()
    {
        GameObject goDatabase = GameObject.Find("Database");
        DailyRewardDb[] dbRewardLogs = goDatabase.GetComponent<DailyRewardDbLoader>().m_oDailyRewardDbList.DailyRewardDbList;
        GameObject goRewards = GameObject.Find("Rewards");
        g_goButtonReward.transform.Find("Text").GetComponent<Text>().text = "Reward day " + ThroughSceneVariables.g_nLogCount.ToString();
        foreach (DailyRewardDb db in dbRewardLogs)
        {
            // Each child of "Rewards" must be named with its day number ("1", "2", ...). Day 1
            // uses icon index 0.
            GameObject goChild = goRewards.transform.Find(db.DayLog.ToString()).gameObject;
            if(g_srIconItemList[db.DayLog - 1])
            {
                goChild.transform.Find("Icon").GetComponent<Image>().sprite = g_srIconItemList[db.DayLog - 1];
                goChild.transform.Find("Icon").GetComponent<Image>().SetNativeSize();
                // Item IDs below 14 are scaled to 0.3, and IDs 14 and up to 1. Example: gold (ID
                // 12) shows at 0.3, core 1 (ID 14) at full size.
                if (db.IDItem < 14)
                {
                    goChild.transform.Find("Icon").localScale = new Vector3(0.3f, 0.3f, 1f);
                }
                else
                {
                    goChild.transform.Find("Icon").localScale = new Vector3(1f, 1f, 1f);
                }
            }
            goChild.transform.Find("Value").GetComponent<Text>().text = "+" + db.Count.ToString();
            // These lines only switch the marks on, so a redraw never hides a mark shown earlier.
            if(db.GiveStatus == 1)
            {
                goChild.transform.Find("Rewarded").gameObject.SetActive(true);
            }
            if(db.DayLog == ThroughSceneVariables.g_nLogCount)
            {
                goChild.transform.Find("Image").gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// The reward button: gives today's reward while one is available, marks it given and saves,
    /// so a second press the same day gives nothing.
    /// </summary>
    public void GetReward()
    {
        if (ThroughSceneVariables.g_nDailyRewardAvaiable != 1)
        {
            return;
        }
        GameObject goDatabase = GameObject.Find("Database");
        DailyRewardDb[] dbRewardLogs = goDatabase.GetComponent<DailyRewardDbLoader>().m_oDailyRewardDbList.DailyRewardDbList;
        foreach (DailyRewardDb db in dbRewardLogs)
        {
            if (db.DayLog == ThroughSceneVariables.g_nLogCount)
            {
                // The same item IDs as the drops: 12 gold, 13 IAP, 14 to 16 the three cores.
                if (db.IDItem == 12)
                {
                    ThroughSceneVariables.g_nGold += db.Count;
                }
                if (db.IDItem == 13)
                {
                    ThroughSceneVariables.g_nIAP += db.Count;
                }
                if (db.IDItem == 14)
                {
                    ThroughSceneVariables.g_nCore1 += db.Count;
                }
                if (db.IDItem == 15)
                {
                    ThroughSceneVariables.g_nCore2 += db.Count;
                }
                if (db.IDItem == 16)
                {
                    ThroughSceneVariables.g_nCore3 += db.Count;
                }
                // Every entry whose DayLog matches is paid and marked; an ID outside 12 to 16 is
                // marked given but credits nothing.
                db.GiveStatus = 1;
            }
        }
        // Cleared before the saves and the redraw, so any further press returns at the first
        // check.
        ThroughSceneVariables.g_nDailyRewardAvaiable = 0;
        goDatabase.GetComponent<DailyRewardDbLoader>().Save();
        GameObject.Find("GameInterupt").GetComponent<GameInterruptController>().SavePlayerDb();
        LoadList();
    }
}
