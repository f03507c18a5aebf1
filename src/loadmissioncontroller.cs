/*
 * Runs the current mission described by ThroughSceneVariables.g_dbMissionDb. Start scales the
 * goals by a difficulty factor, places the map limits and any defense gate, and picks the icon and
 * music. While the player lives and the mission is running, Update resets combos, counts the timer
 * down and checks each goal every frame. When the mission ends it plays the matching clip and
 * calls GameInterruptController.EndGame, and on success it saves completion through the Database
 * object's LevelDbLoader. Other scripts move its public counters: GateController lowers
 * g_nWrongCount and ItemPrefabController raises g_nCollectCount.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoadMissionController : MonoBehaviour {
    //background music
    public AudioSource  g_asAudioBackground;
    
    public AudioClip    g_acRoadCount;
    public AudioClip    g_acDefence;
    public AudioClip    g_acComplete;
    public AudioClip    g_acFail;

    //mission
    private MissionDb       m_dbMissionDb;
    private float           m_fIncrease;

    /// <summary>
    /// This flag also marks the end of the mission: it is set true before the goal checks, cleared
    /// by any unmet goal, and left true once the mission ends so the checks stop running.
    /// </summary>
    private bool            m_bMissionCompleted;
    /// <summary>
    /// Set when a death ends the mission, so the fail clip and EndGame run only once per death.
    /// </summary>
    private bool            m_bDeathEnded;
    /// <summary>
    /// True when the mission has no kill, road or collect goal; such a mission can only end through
    /// the timer or a death.
    /// </summary>
    private bool            m_bSurvive;

    //mission param
    public bool            g_bMonsterTarget;
    public float            g_fTimeLeft;
    public int              g_nKillCount        = 0;
    /// <summary>
    /// Counts down: it starts at the scaled WrongDefense and loses one for each enemy that gets
    /// through the gate.
    /// </summary>
    public int              g_nWrongCount       = 0;
    public float             g_fRoadCount        = 0;
    public int              g_nCollectCount     = 0;
    public int              g_nCombo            = 0;
    /// <summary>
    /// The time at which the combo expires; each MakeCombo call pushes it 1 second ahead.
    /// </summary>
    private float           m_fTimeResetCombo;

    //mission prefab
    public GameObject       g_goGate;
    public GameObject       g_goMapLimit;

    //ui
    public GameObject       g_goTimeleft;
    public Sprite[]         g_arMissionIcon;
    public GameObject       g_goMissionIcon;
    public GameObject       g_goMissionName;
    public GameObject       g_goMissionInfo;
    public GameObject       g_goDayLevel;

	void Start () {
        g_goDayLevel.GetComponent<Text>().text = "LV : " + ThroughSceneVariables.g_nIDLevel.ToString();

        m_dbMissionDb               = ThroughSceneVariables.g_dbMissionDb;
        //tang bien do kho
        m_fIncrease                 = 1f;
        // m_fIncrease = (1 + PassIncrease/100)^(LevelMission - 1). PassIncrease 10 with
        // LevelMission 3 gives 1.1 × 1.1 = 1.21, and a LevelMission of 1 or less gives 1.
        for(int i = 1; i < m_dbMissionDb.LevelMission; i ++) {
            m_fIncrease             *= (1 + m_dbMissionDb.PassIncrease/100f);
        }

        m_bMissionCompleted         = false;

        // One limit always sits at (0, -1); a second goes at (SizeMap, -1) only for missions
        // without a road goal.
        Vector3 vMapLimitPosition    = Vector3.zero;
        vMapLimitPosition.y         = -1f;
        Instantiate(g_goMapLimit, vMapLimitPosition, Quaternion.identity, this.transform);

        vMapLimitPosition.x         = (float)m_dbMissionDb.SizeMap;
        if(m_dbMissionDb.RoadCount == 0) {
            Instantiate(g_goMapLimit, vMapLimitPosition, Quaternion.identity, this.transform);
        }

        // Truncated to whole seconds, so TimeEnd 60 at a factor of 1.21 gives 72.
        g_fTimeLeft                 = (int)(m_dbMissionDb.TimeEnd*m_fIncrease);
        g_nKillCount                = 0;
        g_nCombo                    = 0;
        m_fTimeResetCombo           = 0;
        g_nWrongCount               = (int)(m_dbMissionDb.WrongDefense*m_fIncrease);
        m_bSurvive                  = true;
        g_bMonsterTarget            = true;

        // The icon checks run in order, so when a mission has several goals the last matching one
        // sets the icon.
        if(m_dbMissionDb.KillCount > 0) {
            m_bSurvive              = false;
            g_goMissionIcon.GetComponent<Image>().sprite = g_arMissionIcon[0];
        }

        if(m_dbMissionDb.RoadCount > 0) {
            m_bSurvive              = false;
            g_goMissionIcon.GetComponent<Image>().sprite = g_arMissionIcon[1];
            g_asAudioBackground.clip = g_acRoadCount;
            GameObject.Find("Go").SetActive(true);
            GameObject.Find("Go").GetComponent<Spine.Unity.SkeletonAnimation>().timeScale = 1.0f;
        }

        if(m_dbMissionDb.CollectCount > 0) {
            m_bSurvive              = false;
            g_goMissionIcon.GetComponent<Image>().sprite = g_arMissionIcon[2];
        }

        if(m_dbMissionDb.WrongDefense > 0) {
            // The gate goes 5 units left of the character's start position, at y 0.5.
            vMapLimitPosition.x         = (float)m_dbMissionDb.StartMC - 5;
            vMapLimitPosition.y         = 0.5f;
            g_goMissionIcon.GetComponent<Image>().sprite = g_arMissionIcon[3];
            Instantiate(g_goGate, vMapLimitPosition, Quaternion.identity, this.transform);

            g_asAudioBackground.clip = g_acDefence;
        }

        if(m_dbMissionDb.MonsterTarget == 0) {
            g_bMonsterTarget        = false;
        }


        g_asAudioBackground.Play();
    }

    /// <summary>
    /// Each call raises the combo and gives it 1 more second; the animation and count appear from
    /// the second hit on. For example, kills at 0 s and 0.5 s show x2, and with no further kill
    /// Update resets the combo after 1.5 s.
    /// </summary>
    public void MakeCombo() {
        m_fTimeResetCombo           = Time.time + 1.0f;
        g_nCombo                    ++;
        if(g_nCombo > 1) {
            GameObject.Find("Combo").GetComponent<Spine.Unity.SkeletonAnimation>().timeScale = 1.0f;
            GameObject.Find("Combo").GetComponent<Spine.Unity.SkeletonAnimation>().state.SetAnimation(0, "combo", false);
            GameObject.Find("Combo").transform.Find("ComboValue").GetComponent<Text>().text = "x" + g_nCombo.ToString();
        }
    }

    void Update() {
        // Nothing happens until a Player-tagged object exists.
        if(GameObject.FindGameObjectWithTag("Player")) {
            if(!GameObject.FindGameObjectWithTag("Player").GetComponent<MCController>().m_bIsDead) {
                // A revived player has the checks run again, so a later death ends the mission again.
                m_bDeathEnded           = false;
                if(Time.time > m_fTimeResetCombo) {
                    g_nCombo            = 0;
                    GameObject.Find("Combo").transform.Find("ComboValue").GetComponent<Text>().text = string.Empty;
                }

                // Success is assumed here, and each unmet goal below clears the flag again.
                if(!m_bMissionCompleted) {
                    m_bMissionCompleted = true;

                    // A TimeEnd of 0 means no countdown: the text reads Infinite and the timer
                    // never ends the mission.
                    if(m_dbMissionDb.TimeEnd != 0) {
                        //coundown time
                        if(g_fTimeLeft > 0) {
                            g_fTimeLeft     -= Time.deltaTime;

                            if(g_fTimeLeft <= 0) {
                                // Clamped to exactly 0 so that the equality test below can fire.
                                g_fTimeLeft          = 0;
                            }
                        }

                        // Shown rounded up to the whole second, so 59.4 left reads 01:00 and 58.4
                        // reads 00:59.
                        g_goTimeleft.GetComponent<Text>().text    = ((int)(g_fTimeLeft + 1)/60).ToString("D2") + ":" + ((int)(g_fTimeLeft + 1)%60).ToString("D2");

                        if(g_fTimeLeft == 0) {
                            g_goTimeleft.GetComponent<Text>().text    = "00:00";
                            // Removes the object named Enemy along with all its children.
                            Destroy(GameObject.Find("Enemy"));
                            ThroughSceneVariables.g_bAdShowed               = true;

                            // When time runs out, a mission with any kill, road or collect goal
                            // fails, and any other mission succeeds and saves.
                            if(!m_bSurvive) {
                                g_asAudioBackground.clip    = g_acFail;
                                g_asAudioBackground.loop    = false;
                                g_asAudioBackground.Play();

                                Debug.Log("EndGame");
                                gameObject.GetComponent<GameInterruptController>().EndGame(false);
                            }

                            if(m_bSurvive) {
                                g_asAudioBackground.clip    = g_acComplete;
                                g_asAudioBackground.loop    = false;
                                g_asAudioBackground.Play();

                                SaveData();

                                Debug.Log("EndGame");
                                gameObject.GetComponent<GameInterruptController>().EndGame(true);
                            }

                            // Leaving the flag true and marking the player dead sends later frames
                            // into the death branch, where the true flag stops a second EndGame.
                            m_bMissionCompleted         = true;
                            GameObject.FindGameObjectWithTag("Player").GetComponent<MCController>().m_bIsDead    = true;
                            // Skips the goal checks for this frame.
                            return;
                        }
                    }

                    else {
                        g_goTimeleft.GetComponent<Text>().text    = "Infinite";
                    }
                    

                    

                    // Goals are scaled and truncated, so KillCount 10 at a factor of 1.21 needs 12
                    // kills.
                    if(m_dbMissionDb.KillCount > 0) {
                        int nKillCount      = (int)(m_dbMissionDb.KillCount*m_fIncrease);
                        if(g_nKillCount < nKillCount) {
                            m_bMissionCompleted = false;
                        }

                        // Each goal overwrites the name and info texts, so when a mission has
                        // several goals the last one checked is displayed.
                        g_goMissionName.GetComponent<Text>().text   = "Kill Count";
                        g_goMissionInfo.GetComponent<Text>().text   = g_nKillCount + "/" + nKillCount;
                    }

                    if(m_dbMissionDb.RoadCount > 0) {
                        int nRoadCount      = (int)(m_dbMissionDb.RoadCount*m_fIncrease);
                        if(g_fRoadCount < nRoadCount) {
                            m_bMissionCompleted = false;
                        }

                        // Floored at 0 before it is displayed.
                        if(g_fRoadCount < 0) {
                            g_fRoadCount = 0;
                        }

                        g_goMissionName.GetComponent<Text>().text   = "Road Count";
                        // Displayed truncated, so 4.9 reads 4.
                        g_goMissionInfo.GetComponent<Text>().text   = ((int)g_fRoadCount) + "/" + nRoadCount;
                    }

                    if(m_dbMissionDb.CollectCount > 0) {
                        int nCollectCount   = (int)(m_dbMissionDb.CollectCount*m_fIncrease);
                        if(g_nCollectCount < nCollectCount) {
                            m_bMissionCompleted = false;
                        }

                        g_goMissionName.GetComponent<Text>().text   = "Collect Count";
                        g_goMissionInfo.GetComponent<Text>().text   = g_nCollectCount + "/" + nCollectCount;
                    }

                    // A survive mission never completes here: it keeps the flag false until the
                    // timer branch ends the mission.
                    if(m_bSurvive) {
                        g_goMissionName.GetComponent<Text>().text   = "Survive";
                        g_goMissionInfo.GetComponent<Text>().text   = ((int)g_fTimeLeft).ToString() + "s left";

                        m_bMissionCompleted = false;
                    }

                    if(m_dbMissionDb.WrongDefense > 0) {
                        int nWrongCount     = (int)(m_dbMissionDb.WrongDefense*m_fIncrease);

                        g_goMissionName.GetComponent<Text>().text   = "Defense";
                        g_goMissionInfo.GetComponent<Text>().text   = g_nWrongCount + "/" + nWrongCount;

                        // WrongDefense 5 at a factor of 1.21 allows 6; when the sixth live enemy
                        // gets through the gate the count reaches 0 and the mission fails.
                        if(g_nWrongCount <= 0) {
                            ThroughSceneVariables.g_bAdShowed               = true;

                            g_asAudioBackground.clip    = g_acFail;
                            g_asAudioBackground.loop    = false;
                            g_asAudioBackground.Play();

                            Debug.Log("EndGame");
                            gameObject.GetComponent<GameInterruptController>().EndGame(false);

                            m_bMissionCompleted         = true;
                            GameObject.FindGameObjectWithTag("Player").GetComponent<MCController>().m_bIsDead    = true;
                            return;
                        }

                        else {
                            // While gates remain the flag stays false, so a mission with a defense
                            // goal never completes below; only the timer or the gate count can end
                            // it.
                            m_bMissionCompleted     = false;
                        }
                    }

                    // Still true only if every active goal was met in this frame.
                    if(m_bMissionCompleted) {
                        // Clears the remaining enemies, saves and ends with success; because the
                        // flag stays true, later frames skip the checks.
                        Destroy(GameObject.Find("Enemy"));

                        SaveData();

                        g_asAudioBackground.clip    = g_acComplete;
                        g_asAudioBackground.loop    = false;
                        g_asAudioBackground.Play();

                        Debug.Log("EndGame");
                        gameObject.GetComponent<GameInterruptController>().EndGame(true);
                    }
                }
            }

            else {
                // Player died: plays the fail end once per death, unless the mission has already ended.
                if(!m_bMissionCompleted && !m_bDeathEnded) {
                    g_asAudioBackground.clip    = g_acFail;
                    g_asAudioBackground.loop    = false;
                    g_asAudioBackground.Play();

                    Debug.Log("EndGame");
                    gameObject.GetComponent<GameInterruptController>().EndGame(false);
                    m_bDeathEnded               = true;
                }
            }
        }
    }

    /// <summary>
    /// Marks the current mission as done: sets MissionStatus to 1 on the database entry with the
    /// current level and mission IDs, points g_oMission at that entry, and calls LevelDbLoader.Save
    /// once for each match.
    /// </summary>
    private void SaveData() {
        //get database
        GameObject goDatabase   = GameObject.Find("Database"); 
        LevelDb[] dbLevelList   = goDatabase.GetComponent<LevelDbLoader>().m_oLevelDbList.LevelDbList;

        //find mission to save status
        foreach(LevelDb dbLevel in dbLevelList) {
            if(dbLevel.IDLevel == ThroughSceneVariables.g_nIDLevel) {
                foreach(Mission oMission in dbLevel.MissionList) {
                    if(oMission.IDMission == ThroughSceneVariables.g_oMission.IDMission) {
                        oMission.MissionStatus                  = 1;
                        ThroughSceneVariables.g_oMission        = oMission;
                        goDatabase.GetComponent<LevelDbLoader>().Save();
                    }
                }
            }
        }
    }
}
