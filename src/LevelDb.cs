// A level and its missions.
[System.Serializable]
public class LevelDb
{
    public int IDLevel;
    public Mission[] MissionList;
}

// A mission of a level and the monsters it spawns.
[System.Serializable]
public class Mission
{
    public int IDMission;
    public int MissionStatus;
    public Monster[] MonsterList;
}

// A monster spawn of a mission.
[System.Serializable]
public class Monster
{
    public int IDMonster;
    public float BornDelay;
    public int SideRandom;
    public int SideLeft;
}

[System.Serializable]
public class LevelDbs
{
    public LevelDb[] LevelDbList;
}
