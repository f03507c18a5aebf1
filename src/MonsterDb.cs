// An enemy or supporter: stats, attacks and drops.
[System.Serializable]
public class MonsterDb
{
    public int IDMonster;
    public int TypeMonster;
    public int HP;
    public int Speed;
    public float DelayAttack;
    public float OY;
    public Atk[] AttackList;
    public float DropRate;
    public DropPack[] DropList;
}

// One attack of a monster, picked by Rate percent.
[System.Serializable]
public class Atk
{
    public int Rank;
    public int Rate;
    public float Ranger;
    public int Damage;
}

// One possible drop of a monster.
[System.Serializable]
public class DropPack
{
    public int IDItem;
    public int Rate;
    public int Count;
}

[System.Serializable]
public class MonsterDbs
{
    public MonsterDb[] MonsterDbList;
}
