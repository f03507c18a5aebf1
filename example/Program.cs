using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The start: shows the day's mission list as the menu scene would, then plays the mission it
/// preselected as the game scene would, with the player's input: D held down, Space pressed and
/// released each second. Saves go to the folder that GAME_PERSISTENT_DATA_PATH names.
/// </summary>
public static class Program {
    public static int Main() {
        SceneBuilder.Database();
        MissionListLoader oMissionList = SceneBuilder.MissionList();
        Host.Step();
        Console.WriteLine(oMissionList.g_goTitle.GetComponent<Text>().text);
        foreach (Transform tfEntry in oMissionList.g_goScrollView.transform) {
            Console.WriteLine("  " + tfEntry.Find("Name").GetComponent<Text>().text + ": " + tfEntry.Find("Description").GetComponent<Text>().text);
        }

        Host.Clear();
        LoadMissionController oMission = SceneBuilder.GameScene();
        Host.Step();
        Host.PressKey(KeyCode.D);
        for (int nSecond = 1; nSecond <= 120 && !GameObject.Find("CanvasResult"); nSecond++) {
            Host.PressKey(KeyCode.Space);
            Host.Run(0.5f);
            Host.ReleaseKey(KeyCode.Space);
            Host.Run(0.5f);
            Console.WriteLine(nSecond + "s  " + oMission.g_goMissionName.GetComponent<Text>().text + "  " + oMission.g_goMissionInfo.GetComponent<Text>().text
                + "  " + oMission.g_goTimeleft.GetComponent<Text>().text);
        }

        bool bSaved = false;
        foreach (LevelDb dbLevel in DbFile.Load<LevelDbs>("LevelDbs.xml").LevelDbList) {
            foreach (Mission oSavedMission in dbLevel.MissionList) {
                bSaved |= dbLevel.IDLevel == ThroughSceneVariables.g_nIDLevel && oSavedMission.IDMission == ThroughSceneVariables.g_oMission.IDMission && oSavedMission.MissionStatus == 1;
            }
        }
        Console.WriteLine("Mission " + (ThroughSceneVariables.g_bMissionCompleted ? "won" : "lost"));
        Console.WriteLine("Collected: gold " + ThroughSceneVariables.g_nGoldCollect + ", IAP " + ThroughSceneVariables.g_nIAPCollect + ", cores "
            + ThroughSceneVariables.g_nCore1Collect + "/" + ThroughSceneVariables.g_nCore2Collect + "/" + ThroughSceneVariables.g_nCore3Collect);
        Console.WriteLine("Saved as done: " + (bSaved ? "yes" : "no"));
        return 0;
    }
}
