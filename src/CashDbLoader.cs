using UnityEngine;

// Loads the gold and IAP packs.
public class CashDbLoader : MonoBehaviour
{
    public GoldDbs m_oGoldDbList;
    public IAPDbs m_oIAPDbList;

    void Awake ()
    {
        m_oGoldDbList = DbFile.Load<GoldDbs>("GoldDbs.xml");
        m_oIAPDbList = DbFile.Load<IAPDbs>("IAPDbs.xml");
    }
}
