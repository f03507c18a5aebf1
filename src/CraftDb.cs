// A recipe: the cores it costs and the item it makes.
[System.Serializable]
public class CraftDb
{
    public int IDCraft;
    public int IDItemResult;
    public int ResultCount;
    public int Core1;
    public int Core2;
    public int Core3;
}

[System.Serializable]
public class CraftDbs
{
    public CraftDb[] CraftDbList;
}
