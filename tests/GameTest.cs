using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts on an empty scene at time 0, with ThroughSceneVariables cleared and the
/// player's saves in a fresh temporary folder (the persistentDataPath setting).
/// </summary>
public abstract class GameTest : IDisposable {
    protected readonly string m_sSaveFolder = Directory.CreateTempSubdirectory("game-test").FullName;

    protected GameTest() {
        Environment.SetEnvironmentVariable("GAME_PERSISTENT_DATA_PATH", m_sSaveFolder);
        Host.Reset();
        foreach (FieldInfo oField in typeof(ThroughSceneVariables).GetFields()) {
            oField.SetValue(null, oField.FieldType.IsValueType ? Activator.CreateInstance(oField.FieldType) : null);
        }
        UnityEngine.Advertisements.Advertisement.result = UnityEngine.Advertisements.ShowResult.Finished;
        UnityEngine.Purchasing.Billing.paid = false;
    }

    public void Dispose() {
        Directory.Delete(m_sSaveFolder, true);
    }

    protected static T Db<T>() {
        return GameObject.Find("Database").GetComponent<T>();
    }

    /// <summary>Day 1's mission n chosen, as the menu's mission list leaves it.</summary>
    protected static void ChooseMission(int n) {
        ThroughSceneVariables.g_oMission = Db<LevelDbLoader>().m_oLevelDbList.LevelDbList[0].MissionList[n - 1];
        ThroughSceneVariables.g_dbMissionDb = Db<MissionDbLoader>().m_oMissionDbList.MissionDbList[n - 1];
    }

    /// <summary>The text of the Text at a path of child names below p_go.</summary>
    protected static string TextOf(GameObject p_go, params string[] p_arPath) {
        return Child(p_go, p_arPath).GetComponent<Text>().text;
    }

    protected static GameObject Child(GameObject p_go, params string[] p_arPath) {
        Transform tf = p_go.transform;
        foreach (string sName in p_arPath) {
            tf = tf.Find(sName);
        }
        return tf.gameObject;
    }
}
