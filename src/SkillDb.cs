// The skill tied to gear item IDItem.
[System.Serializable]
public class SkillDb
{
    public int IDItem;
    public int DamageHit;
    public int ArmorUp;
    public int SpeedUp;
    public int Ranger;
    public int UpLevel;
    public int UpIncrease;
    public float Cooldown;
    public float Duration;
}

/// <summary>
/// SkillDbLoader loads and saves the whole skill array as this one wrapper object, in SkillDbs.xml.
/// </summary>
[System.Serializable]
public class SkillDbs
{
    public SkillDb[] SkillDbList;
}
