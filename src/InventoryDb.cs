// How many of a support item the player holds, and whether it is equipped.
[System.Serializable]
public class InventoryDb
{
    public int IDInventory;
    public int IDItem;
    public string NameItem;
    public int Count;
    public int Equipt;
}

[System.Serializable]
public class InventoryDbs
{
    public InventoryDb[] InventoryDbList;
}
