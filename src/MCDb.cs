// A playable character and its price.
[System.Serializable]
public class MCDb
{
    public int IDMC;
    public string NameMC;
    public int Damage;
    public int HP;
    public int Armor;
    public int Speed;
    public int UnlockStatus;
    public int GoldPrice;
    public int IAPPrice;
}

[System.Serializable]
public class MCDbs
{
    /// <summary>
    /// Filled by XmlSerializer from MCDbs.xml when MCDbLoader's Awake calls DbFile.Load, and
    /// written back by its Save.
    /// </summary>
    public MCDb[] MCDbList;
}
