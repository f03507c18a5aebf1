/*
 * Reads the craft recipes from CraftDbs.xml at Awake; it has no Save.
 */
using UnityEngine;

// Loads the craft recipes.
public class CraftDbLoader : MonoBehaviour
{
    public CraftDbs m_oCraftDbList;

    void Awake ()
    {
        m_oCraftDbList = DbFile.Load<CraftDbs>("CraftDbs.xml");
    }
}
