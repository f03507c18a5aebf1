/*
 * Reads PlayerDb.xml through DbFile in Awake and copies every saved field into the matching static
 * ThroughSceneVariables field. Save writes m_oPlayerDb back to the same file. Save does not read
 * the globals, so a value changed only in ThroughSceneVariables is not saved until it is also set
 * on m_oPlayerDb.
 */
using UnityEngine;

// Loads the player's save and puts it into ThroughSceneVariables.
public class PlayerDbLoader : MonoBehaviour
{
    public PlayerDb m_oPlayerDb;

    void Awake ()
    {
        // The copies below need DbFile.Load to return an object; a null result would throw on the
        // first of them.
        m_oPlayerDb = DbFile.Load<PlayerDb>("PlayerDb.xml");
        ThroughSceneVariables.g_nGold = m_oPlayerDb.Gold;
        ThroughSceneVariables.g_nIAP = m_oPlayerDb.IAP;
        ThroughSceneVariables.g_nCore1 = m_oPlayerDb.Core1;
        ThroughSceneVariables.g_nCore2 = m_oPlayerDb.Core2;
        ThroughSceneVariables.g_nCore3 = m_oPlayerDb.Core3;
        ThroughSceneVariables.g_nIDMC = m_oPlayerDb.IDMC;
        ThroughSceneVariables.g_nIDLevel = m_oPlayerDb.IDLevel;
        ThroughSceneVariables.g_nIDItemEquiped = m_oPlayerDb.IDItemEquiped;
        ThroughSceneVariables.g_nLogCount = m_oPlayerDb.LogCount;
        ThroughSceneVariables.g_nLastLogDay = m_oPlayerDb.LastLogDay;
        ThroughSceneVariables.g_nLastLogMonth = m_oPlayerDb.LastLogMonth;
        ThroughSceneVariables.g_nLastLogYear = m_oPlayerDb.LastLogYear;
        ThroughSceneVariables.g_nDailyRewardAvaiable = m_oPlayerDb.DailyRewardAvaiable;
        ThroughSceneVariables.g_fSoundVolume = m_oPlayerDb.SoundVolume;
        ThroughSceneVariables.g_fSoundFXVolume = m_oPlayerDb.SoundFXVolume;
        ThroughSceneVariables.g_fPowerFull = m_oPlayerDb.PowerFull;
        ThroughSceneVariables.g_fPowerHold = m_oPlayerDb.PowerHold;
    }

    public void Save ()
    {
        DbFile.Save("PlayerDb.xml", m_oPlayerDb);
    }
}
