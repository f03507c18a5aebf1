/*
 * Reads the loading tips from GuideTipDbs.xml at Awake; it has no Save.
 */
using UnityEngine;

// Loads the loading-screen tips.
public class GuideTipDbLoader : MonoBehaviour
{
    public GuideTipDbs m_oGuideTipDbList;

    void Awake ()
    {
        m_oGuideTipDbList = DbFile.Load<GuideTipDbs>("GuideTipDbs.xml");
    }
}
