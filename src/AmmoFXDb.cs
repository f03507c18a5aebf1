// An ammo effect; Status 1 marks the selected one.
[System.Serializable]
public class AmmoFXDb
{
    public int IDFX;
    public string NameFX;
    public string Description;
    public int Slow;
    public int Harras;
    public int Stun;
    public int TimeLife;
    public float Duration;
    public float Cooldown;
    public int Status;
}

[System.Serializable]
public class AmmoFXDbs
{
    public AmmoFXDb[] AmmoFXDbList;
}
