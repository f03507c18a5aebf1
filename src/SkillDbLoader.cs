/*
 * Loads the skill list from SkillDbs.xml in Awake; Save writes that same object back there.
 */
using UnityEngine;

// Loads the skills.
public class SkillDbLoader : MonoBehaviour
{
    public SkillDbs m_oSkillDbList;

    void Awake ()
    {
        m_oSkillDbList = DbFile.Load<SkillDbs>("SkillDbs.xml");
    }

    public void Save ()
    {
        DbFile.Save("SkillDbs.xml", m_oSkillDbList);
    }
}
