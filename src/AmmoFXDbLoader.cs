/*
 * Reads the ammo effects at Awake through DbFile. Save writes them to the player's copy.
 */
using UnityEngine;

// Loads the ammo effects.
public class AmmoFXDbLoader : MonoBehaviour
{
    public AmmoFXDbs m_oAmmoFXDbList;

    void Awake ()
    {
        m_oAmmoFXDbList = DbFile.Load<AmmoFXDbs>("AmmoFXDbs.xml");
    }

    public void Save ()
    {
        DbFile.Save("AmmoFXDbs.xml", m_oAmmoFXDbList);
    }
}
