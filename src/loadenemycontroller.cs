/*
 * Spawns the current mission's enemies. Start finds the level matching
 * ThroughSceneVariables.g_nIDLevel and, within it, the mission matching g_oMission.IDMission,
 * using the Database object's LevelDbLoader list. For each monster entry and each Enemy prefab
 * with the same ID, it starts an endless BornEnemy coroutine. Each coroutine spawns an enemy every
 * BornDelay seconds, 1.1 view widths to one side of the living player. Update counts the children
 * of the object named Enemy and opens or closes a shared gate that every enemy except IDs 13 to 15
 * obeys.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class Enemy {
    public int              g_nIDEnemy;
    public GameObject       g_goEnemyPrefab;
}

public class LoadEnemyController : MonoBehaviour {
    private LevelDb[]   m_dbLevelList;
    public Enemy[]      g_arEnemyList;
    private int         m_nEnemyCount;
    private bool        m_bAbleToBorn;

	void Start () {
        m_nEnemyCount = 0;
        m_bAbleToBorn = true;

        //find data of this mission
        GameObject goDatabase   = GameObject.Find("Database");
        m_dbLevelList           = goDatabase.GetComponent<LevelDbLoader>().m_oLevelDbList.LevelDbList;
        
        // Every matching level and mission is used, so a duplicate in the data starts another set
        // of spawners.
        foreach(LevelDb dbLevel in m_dbLevelList) {
            if(dbLevel.IDLevel == ThroughSceneVariables.g_nIDLevel) {
                foreach(Mission oMission in dbLevel.MissionList) {
                    if(oMission.IDMission == ThroughSceneVariables.g_oMission.IDMission) {
                        //load enemy
                        LoadEnemy(oMission);
                    }
                }
            }
        }
    }

    void Update () {
        m_nEnemyCount = GameObject.Find("Enemy").transform.childCount;

        // Spawning stops once 20 children exist and resumes only when 1 or none remain; at 10
        // children the gate keeps whatever state it last had.
        if(m_nEnemyCount <= 1) {
            m_bAbleToBorn = true;
        }

        if(m_nEnemyCount >= 20) {
            m_bAbleToBorn = false;
        }
    }

    private void LoadEnemy(Mission p_oMission) {
        foreach(Monster oMonster in p_oMission.MonsterList) {
            foreach(Enemy oEnemy in g_arEnemyList) {
                if(oMonster.IDMonster == oEnemy.g_nIDEnemy) {
                    StartCoroutine(BornEnemy (oMonster, oEnemy));
                }
            }
        }
    }

    private IEnumerator BornEnemy (Monster p_oMonster, Enemy p_oEnemy) {
        while (true) {
            // The wait comes first, so the first spawn happens one BornDelay after Start; while no
            // living player exists, the loop keeps ticking without spawning.
            yield return new WaitForSeconds (p_oMonster.BornDelay);
            if(GameObject.FindGameObjectWithTag("Player")) {
                if(!GameObject.FindGameObjectWithTag("Player").GetComponent<MCController>().m_bIsDead) {
                    Vector3 vBornPosition           = GameObject.FindGameObjectWithTag("Player").transform.position;
                    // orthographicSize times the aspect ratio is half the view width, so the spawn
                    // lands 1.1 view widths right of the player; a size of 5 at 16:9 gives about
                    // 19.6.
                    vBornPosition.x               += Camera.main.GetComponent<Camera>().orthographicSize*Screen.width/Screen.height*2.2f;

                    if(p_oMonster.SideRandom == 1) { 
                        if(Random.Range(-1.0f,1.0f) < 0.0f) {
                            // Subtracting 4.4 half widths from the +2.2 leaves the mirror position
                            // 2.2 half widths to the left; the coin flip chooses it about half the
                            // time.
                            vBornPosition.x           -= Camera.main.GetComponent<Camera>().orthographicSize*Screen.width/Screen.height*4.4f;
                        }
                    }

                    else {
                        if(p_oMonster.SideLeft == 1) {
                            vBornPosition.x           -= Camera.main.GetComponent<Camera>().orthographicSize*Screen.width/Screen.height*4.4f;
                        }
                    }

                    // IDs 13, 14 and 15 spawn even while the gate is closed.
                    if(p_oEnemy.g_nIDEnemy == 13 || p_oEnemy.g_nIDEnemy == 14 || p_oEnemy.g_nIDEnemy == 15) {
                        Instantiate(p_oEnemy.g_goEnemyPrefab, vBornPosition, Quaternion.identity, this.transform);
                    }

                    else if(m_bAbleToBorn) {
                        Instantiate(p_oEnemy.g_goEnemyPrefab, vBornPosition, Quaternion.identity, this.transform);
                    }   
                }
            }
        }
    }
}
