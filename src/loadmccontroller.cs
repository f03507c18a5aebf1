/*
 * On start, instantiates under this object every character prefab whose ID equals
 * ThroughSceneVariables.g_nIDMC, at x equal to g_dbMissionDb.StartMC with y and z at 0.
 */
using UnityEngine;

[System.Serializable]
public class MC {
    public int      g_nIDMC;
    public GameObject   g_goMCPrefab;
}

public class LoadMCController : MonoBehaviour {
    public MC[] g_arMCList;

    void Start () {
        LoadMC();
    }

    private void LoadMC() {
        foreach(MC oMC in g_arMCList) {
            if(oMC.g_nIDMC == ThroughSceneVariables.g_nIDMC) {
                Vector3 vCharacterPosition  = Vector3.zero;
                vCharacterPosition.x        = ThroughSceneVariables.g_dbMissionDb.StartMC;

                Instantiate(oMC.g_goMCPrefab, vCharacterPosition, Quaternion.identity, this.transform);
            }
        }
    }
}
