/*
 * Reads the characters at Awake. Save writes their list, unlock states included.
 */
using UnityEngine;

// Loads the playable characters.
public class MCDbLoader : MonoBehaviour
{
    public MCDbs m_oMCDbList;

    void Awake ()
    {
        m_oMCDbList = DbFile.Load<MCDbs>("MCDbs.xml");
    }

    public void Save ()
    {
        DbFile.Save("MCDbs.xml", m_oMCDbList);
    }
}
