// A tip shown while loading.
[System.Serializable]
public class GuideTipDb
{
    public int IDGuide;
    public string Description;
}

[System.Serializable]
public class GuideTipDbs
{
    public GuideTipDb[] GuideTipDbList;
}
