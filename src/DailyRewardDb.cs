// The reward of one log day.
[System.Serializable]
public class DailyRewardDb
{
    public int DayLog;
    public int IDItem;
    public int Count;
    public int GiveStatus;
}

[System.Serializable]
public class DailyRewardDbs
{
    public DailyRewardDb[] DailyRewardDbList;
}
