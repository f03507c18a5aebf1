/*
 * Reads the items at Awake. Save writes the list to the persistent folder.
 */
using UnityEngine;

// Loads the items.
public class ItemDbLoader : MonoBehaviour
{
    public ItemDbs m_oItemDbList;

    void Awake ()
    {
        m_oItemDbList = DbFile.Load<ItemDbs>("ItemDbs.xml");
    }

    public void Save ()
    {
        DbFile.Save("ItemDbs.xml", m_oItemDbList);
    }
}
