using UnityEngine;

// Loads the monsters' hit effects.
public class MonsterFXDbLoader : MonoBehaviour
{
    public MonsterFXDbs m_oMonsterFXDbList;

    void Awake ()
    {
        m_oMonsterFXDbList = DbFile.Load<MonsterFXDbs>("MonsterFXDbs.xml");
    }
}
