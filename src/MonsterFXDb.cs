// The effect a monster's hits put on the player.
[System.Serializable]
public class MonsterFXDb
{
    public int IDMonster;
    public float Delay;
    public float Duration;
    public int Slow;
    public int Knock;
    public int Harras;
}

[System.Serializable]
public class MonsterFXDbs
{
    public MonsterFXDb[] MonsterFXDbList;
}
