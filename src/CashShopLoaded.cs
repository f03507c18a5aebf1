/*
 * Builds the cash shop's gold and IAP pack lists inside a scroll view. Start draws both lists from
 * the CashDbLoader data on the "Database" object. Update watches the two remote XML strings. The
 * first frame one of them is non-empty, Update deserializes it, flags that list as remote and
 * redraws both zones. LoadList picks local or remote data for each list from those flags, so a
 * flag must be set before LoadList runs.
 */
using UnityEngine;
using System.Xml.Serialization;
using System.Xml;
using System.IO;

public class CashShopLoaded : MonoBehaviour
{
    public GameObject g_goPack;
    public GameObject g_goScrollView;
    public Sprite[] g_arIconGoldPackList;
    public Sprite[] g_arIconIAPPackList;
    private GoldDbs g_arGoldPackList;
    private IAPDbs g_arIAPPackList;
    public PackDb[] Gold;
    public PackDb[] IAP;
    private bool m_bIsRemoteSettingGold;
    private bool m_bIsRemoteSettingIAP;
    /// <summary>
    /// Set from outside the class; an empty string means no remote data has arrived. The remote
    /// flag stops the string from being read a second time.
    /// </summary>
    public string g_sDataFromRemoteGold = string.Empty;
    public string g_sDataFromRemoteIAP = string.Empty;

    // Use this for initialization
    void Start()
    {
        LoadList();
        m_bIsRemoteSettingGold = false;
        m_bIsRemoteSettingIAP = false;
    }

    void Update()
    {
        if (!m_bIsRemoteSettingGold && g_sDataFromRemoteGold.CompareTo(string.Empty) != 0)
        {
            // The remote list replaces the local one for every later LoadList call, because the
            // flag set below stays true.
            g_arGoldPackList = Load<GoldDbs>(g_sDataFromRemoteGold);
            Gold = g_arGoldPackList.PackDbList;
            m_bIsRemoteSettingGold = true;
            LoadList();
        }
        if (!m_bIsRemoteSettingIAP && g_sDataFromRemoteIAP.CompareTo(string.Empty) != 0)
        {
            g_arIAPPackList = Load<IAPDbs>(g_sDataFromRemoteIAP);
            IAP = g_arIAPPackList.PackDbList;
            m_bIsRemoteSettingIAP = true;
            LoadList();
        }
        
    }

    public void LoadList()
    {
        GameObject goDatabase = GameObject.Find("Database");
        PackDb[] arGoldPackList;
        if (!m_bIsRemoteSettingGold)
        {
            arGoldPackList = goDatabase.GetComponent<CashDbLoader>().m_oGoldDbList.PackDbList;
        }
        else
        {
            arGoldPackList = g_arGoldPackList.PackDbList;
        }
        PackDb[] arIAPPackList;
        if (!m_bIsRemoteSettingIAP)
        {
            arIAPPackList = goDatabase.GetComponent<CashDbLoader>().m_oIAPDbList.PackDbList;
        }
        else
        {
            arIAPPackList = g_arIAPPackList.PackDbList;
        }

        // One counter serves as the icon index for both zones and is reset before the IAP loop.
        int i = 0;
        //Destroy parent remaining child
        foreach (Transform t in g_goScrollView.transform.Find("GoldPackZone").GetComponentInChildren<Transform>())
        {
            Destroy(t.gameObject);
        }
        foreach (PackDb packDb in arGoldPackList)
        {
            GameObject goPack = Instantiate(g_goPack, g_goScrollView.transform.Find("GoldPackZone"));
            goPack.GetComponent<PackPrefabController>().SetupPack(packDb, g_arIconGoldPackList[i], true);
            // The index stops at the last icon. With 3 icons and 5 packs, the packs use icons 0,
            // 1, 2, 2, 2.
            if(i < g_arIconGoldPackList.Length -1)
            {
                i++;
            }
            
        }
        i = 0;
        foreach (Transform t in g_goScrollView.transform.Find("IAPPackZone").GetComponentInChildren<Transform>())
        {
            Destroy(t.gameObject);
        }
        foreach (PackDb packDb in arIAPPackList)
        {
            GameObject goPack = Instantiate(g_goPack, g_goScrollView.transform.Find("IAPPackZone"));
            goPack.GetComponent<PackPrefabController>().SetupPack(packDb, g_arIconIAPPackList[i], false);
            if (i < g_arIconIAPPackList.Length - 1)
            {
                i++;
            }
            
        }
    }

    /// <summary>
    /// Deserializes an XML string into T with XmlSerializer; setting XmlResolver to null keeps the
    /// reader from fetching external entities or DTDs.
    /// </summary>
    public static T Load<T>(string p_sData)
    {
        var xmlSerializer = new XmlSerializer(typeof(T));
        var textReader = new XmlTextReader(new StringReader(p_sData));
        textReader.XmlResolver = null;
        var obj = xmlSerializer.Deserialize(textReader);
        return (T)System.Convert.ChangeType(obj, typeof(T));
    }
}
