// The player's saved state.
[System.Serializable]
public class PlayerDb
{
    /// <summary>
    /// PlayerDbLoader.Awake reads each field from PlayerDb.xml and copies it into the matching
    /// ThroughSceneVariables global.
    /// </summary>
    public int Gold;
    public int IAP;
    public int Core1;
    public int Core2;
    public int Core3;
    public int IDMC;
    public int IDLevel;
    public int IDItemEquiped;
    public int LogCount;
    public int LastLogDay;
    public int LastLogMonth;
    public int LastLogYear;
    public int DailyRewardAvaiable;
    public float SoundVolume;
    public float SoundFXVolume;
    public float PowerFull;
    public float PowerHold;
}
