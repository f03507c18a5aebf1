/*
 * Reads the mission goals from MissionDbs.xml at Awake; it has no Save.
 */
using UnityEngine;

// Loads the missions' goals.
public class MissionDbLoader : MonoBehaviour
{
    public MissionDbs m_oMissionDbList;

    void Awake ()
    {
        m_oMissionDbList = DbFile.Load<MissionDbs>("MissionDbs.xml");
    }
}
