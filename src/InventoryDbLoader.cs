/*
 * Reads the player's support items at Awake. Save writes them to the persistent folder for later
 * loads.
 */
using UnityEngine;

// Loads the player's support items.
public class InventoryDbLoader : MonoBehaviour
{
    public InventoryDbs m_oInventoryDbList;

    void Awake ()
    {
        m_oInventoryDbList = DbFile.Load<InventoryDbs>("InventoryDbs.xml");
    }

    public void Save ()
    {
        DbFile.Save("InventoryDbs.xml", m_oInventoryDbList);
    }
}
