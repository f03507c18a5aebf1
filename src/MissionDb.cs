// A mission's goal and limits.
[System.Serializable]
public class MissionDb
{
    public int IDMission;
    public int LevelMission;
    public int PassIncrease;
    public int SizeMap;
    public int StartMC;
    public int TimeEnd;
    public int KillCount;
    public int RoadCount;
    public int CollectCount;
    public int WrongDefense;
    public int MonsterTarget;
}

[System.Serializable]
public class MissionDbs
{
    /// <summary>
    /// Filled from MissionDbs.xml when MissionDbLoader wakes. That loader has no Save, so changes
    /// to this list are not written to disk.
    /// </summary>
    public MissionDb[] MissionDbList;
}
