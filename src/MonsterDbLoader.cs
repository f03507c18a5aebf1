using UnityEngine;

// Loads the enemies and supporters.
public class MonsterDbLoader : MonoBehaviour
{
    public MonsterDbs m_oMonsterDbList;

    void Awake ()
    {
        m_oMonsterDbList = DbFile.Load<MonsterDbs>("MonsterDbs.xml");
    }
}
