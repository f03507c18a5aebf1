using UnityEngine;

// Loads the levels and their missions' progress.
public class LevelDbLoader : MonoBehaviour
{
    public LevelDbs m_oLevelDbList;

    void Awake ()
    {
        m_oLevelDbList = DbFile.Load<LevelDbs>("LevelDbs.xml");
    }

    public void Save ()
    {
        DbFile.Save("LevelDbs.xml", m_oLevelDbList);
    }
}
