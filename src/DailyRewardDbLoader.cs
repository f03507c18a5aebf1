/*
 * Reads the daily rewards at Awake. Save writes them to the persistent folder, which later loads
 * check first.
 */
using UnityEngine;

// Loads the daily rewards.
public class DailyRewardDbLoader : MonoBehaviour
{
    public DailyRewardDbs m_oDailyRewardDbList;

    void Awake ()
    {
        m_oDailyRewardDbList = DbFile.Load<DailyRewardDbs>("DailyRewardDbs.xml");
    }

    public void Save ()
    {
        DbFile.Save("DailyRewardDbs.xml", m_oDailyRewardDbList);
    }
}
