// A gold or IAP pack for sale.
[System.Serializable]
public class PackDb
{
    public int Price;
    public int Count;
}

[System.Serializable]
public class GoldDbs
{
    public PackDb[] PackDbList;
}

[System.Serializable]
public class IAPDbs
{
    public PackDb[] PackDbList;
}
