/*
 * Static fields shared by every scene's scripts, and being static their values carry across scene
 * loads. g_nIDMC, g_nIDLevel, g_oMission and g_dbMissionDb must already hold the chosen character,
 * level and mission when the game scene starts, because LoadMCController, LoadEnemyController and
 * LoadMissionController read them in their Start methods. Every other field stays at its default
 * (0, false or null) until some script writes it.
 */
using UnityEngine;

public static class ThroughSceneVariables {
    //currency
    public static int               g_nIAP;
    /// <summary>
    /// ItemPrefabController adds one here for each item taken: ID 1 to g_nGold, ID 2 to g_nIAP, and
    /// IDs 3 to 5 to g_nCore1 to g_nCore3.
    /// </summary>
    public static int               g_nGold             = 0;
    public static int               g_nCore1;
    public static int               g_nCore2;
    public static int               g_nCore3;

    //collection
    public static int               g_nGoldCollect;
    /// <summary>
    /// Per-run counts that rise along with the totals above, but LoadMapController sets them back
    /// to 0 each time a game scene loads.
    /// </summary>
    public static int               g_nIAPCollect;
    public static int               g_nCore1Collect;
    public static int               g_nCore2Collect;
    public static int               g_nCore3Collect;

    //mc
    public static int               g_nIDMC;

    //level
    public static int               g_nIDLevel;

    //mission param
    public static MCDb              g_oMCSellected;
    public static float             g_fSoundVolume;
    public static float             g_fSoundFXVolume;
    public static float             g_fPowerFull;
    public static float             g_fPowerHold;

    //daily reward
    public static int               g_nLogCount;            //day log
    public static int               g_nLastLogDay;          
    public static int               g_nLastLogMonth;        //month log
    public static int               g_nLastLogYear;         //year log
    public static int               g_nDailyRewardAvaiable; //if 1 player can get reward

    //mission param
    public static Mission           g_oMission;
    /// <summary>
    /// Holds the current mission's goal parameters, read by LoadMissionController and, for StartMC,
    /// by LoadMCController; on success LoadMissionController.SaveData replaces g_oMission with the
    /// database's own entry.
    /// </summary>
    public static MissionDb         g_dbMissionDb;
    public static bool              g_bMissionCompleted;

    //iap
    public static bool              g_bAdShowed;

    public static PackDb            g_oPack;
    public static bool              g_bIsGoldPack;

    public static AmmoFXDb          g_dbAmmoFXDb;

    //craft
    public static int               g_nIDItemUpgrading;
    public static int               g_nIDCraftSelected;
    public static int               g_nIDItemSelected;
    public static int               g_nIDItemEquiped;
}
