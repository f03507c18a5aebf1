/*
 * Holds game flow that several scene objects share; each object sets only the dialog fields it
 * needs. SavePlayerDb copies the cross-scene values from ThroughSceneVariables into the player
 * record held by the "Database" object and saves it. EndGame, GetCollect and CheckGoogleTime first
 * change those values or flags and then call SavePlayerDb. EndGame then shows the result dialog,
 * whose appearance ends Program's mission loop.
 */
using UnityEngine;

/// <summary>
/// Game flow shared by the scenes: saves the player, ends the mission, opens and closes the
/// dialogs, revives the player, grants the collection again and checks the daily login.
/// </summary>
public class GameInterruptController : MonoBehaviour {
    public GameObject g_goResultDialog;
    public GameObject g_goAmmoFXDialog;
    public GameObject g_goDailyRewardDialog;

    /// <summary>
    /// Needs an active object named "Database" with a PlayerDbLoader. Every field is overwritten
    /// from ThroughSceneVariables, so values set only on the record would be lost.
    /// </summary>
    public void SavePlayerDb() {
        PlayerDbLoader oPlayerDbLoader  = GameObject.Find("Database").GetComponent<PlayerDbLoader>();
        PlayerDb dbPlayer               = oPlayerDbLoader.m_oPlayerDb;
        dbPlayer.Gold                   = ThroughSceneVariables.g_nGold;
        dbPlayer.IAP                    = ThroughSceneVariables.g_nIAP;
        dbPlayer.Core1                  = ThroughSceneVariables.g_nCore1;
        dbPlayer.Core2                  = ThroughSceneVariables.g_nCore2;
        dbPlayer.Core3                  = ThroughSceneVariables.g_nCore3;
        dbPlayer.IDMC                   = ThroughSceneVariables.g_nIDMC;
        dbPlayer.IDLevel                = ThroughSceneVariables.g_nIDLevel;
        dbPlayer.IDItemEquiped          = ThroughSceneVariables.g_nIDItemEquiped;
        dbPlayer.LogCount               = ThroughSceneVariables.g_nLogCount;
        dbPlayer.LastLogDay             = ThroughSceneVariables.g_nLastLogDay;
        dbPlayer.LastLogMonth           = ThroughSceneVariables.g_nLastLogMonth;
        dbPlayer.LastLogYear            = ThroughSceneVariables.g_nLastLogYear;
        dbPlayer.DailyRewardAvaiable    = ThroughSceneVariables.g_nDailyRewardAvaiable;
        dbPlayer.SoundVolume            = ThroughSceneVariables.g_fSoundVolume;
        dbPlayer.SoundFXVolume          = ThroughSceneVariables.g_fSoundFXVolume;
        dbPlayer.PowerFull              = ThroughSceneVariables.g_fPowerFull;
        dbPlayer.PowerHold              = ThroughSceneVariables.g_fPowerHold;
        oPlayerDbLoader.Save();
    }

    public void EndGame(bool p_bMissionCompleted) {
        // The flag is set before the save and before the dialog appears, so the result dialog
        // already sees the outcome.
        ThroughSceneVariables.g_bMissionCompleted   = p_bMissionCompleted;
        SavePlayerDb();
        g_goResultDialog.SetActive(true);
    }

    public void CloseResultDialog() {
        g_goResultDialog.SetActive(false);
    }

    public void RebornMC() {
        // Finds the first object tagged Player and throws if there is none.
        GameObject.FindGameObjectWithTag("Player").GetComponent<MCController>().Reborn();
    }

    /// <summary>
    /// Adds what the mission collected to the player's totals once more and saves.
    /// </summary>
    public void GetCollect() {
        // For example, gold 100 with 20 collected becomes 120, and a second call makes it 140.
        ThroughSceneVariables.g_nGold   += ThroughSceneVariables.g_nGoldCollect;
        ThroughSceneVariables.g_nIAP    += ThroughSceneVariables.g_nIAPCollect;
        ThroughSceneVariables.g_nCore1  += ThroughSceneVariables.g_nCore1Collect;
        ThroughSceneVariables.g_nCore2  += ThroughSceneVariables.g_nCore2Collect;
        ThroughSceneVariables.g_nCore3  += ThroughSceneVariables.g_nCore3Collect;
        SavePlayerDb();
    }

    public void ShowAmmoFXDialog() {
        g_goAmmoFXDialog.SetActive(true);
    }

    /// <summary>
    /// Waits for the network time, trying again a second later; a new day counts one more login
    /// and makes the daily reward and the daily video available.
    /// </summary>
    public void CheckGoogleTime() {
        GetTimeFromGoogle oGetTime  = GetComponent<GetTimeFromGoogle>();
        // Retries every second with no limit until the time arrives.
        if (!oGetTime.CheckGetTimeSucceed()) {
            Invoke("CheckGoogleTime", 1f);
            return;
        }

        System.DateTime dtToday     = oGetTime.GetGoogleTime();
        // Any differing field counts as a new day: last day 5 in month 3 against day 5 in month 4
        // counts a login.
        if (dtToday.Day != ThroughSceneVariables.g_nLastLogDay || dtToday.Month != ThroughSceneVariables.g_nLastLogMonth || dtToday.Year != ThroughSceneVariables.g_nLastLogYear) {
            ThroughSceneVariables.g_nLogCount               += 1;
            ThroughSceneVariables.g_nLastLogDay             = dtToday.Day;
            ThroughSceneVariables.g_nLastLogMonth           = dtToday.Month;
            ThroughSceneVariables.g_nLastLogYear            = dtToday.Year;
            ThroughSceneVariables.g_nDailyRewardAvaiable    = 1;
            // The daily video flag is stored in PlayerPrefs, not in the player record.
            PlayerPrefs.SetInt("DailyVideo", 1);
            SavePlayerDb();
            g_goDailyRewardDialog.SetActive(true);
        }
    }
}
