// An item: gear (TypeItem 1-3) or support item (TypeItem 4) with its upgrade numbers.
[System.Serializable]
public class ItemDb
{
    public int IDItem;
    public string NameItem;
    public string Description;
    public int TypeItem;
    public int MaxCount;
    public int GoldUp;
    public int PriceIncrease;
    public int UpLevel;
    public int UpMax;
    public int UpIncrease;
    public int Damage;
    public int Armor;
    public int Speed;
    public int RegenHp;
    public float Cooldown;
    public float Duration;
}

[System.Serializable]
public class ItemDbs
{
    public ItemDb[] ItemDbList;
}
