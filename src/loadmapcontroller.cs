/*
 * On start, picks map ID 0, 1 or 2 at random, shows the matching BGMap child of the main camera
 * and hides the other two, then lays three copies of that map's ground side by side around x 0. It
 * also zeroes the per-run collect counters in ThroughSceneVariables.
 */
using UnityEngine;

[System.Serializable]
public class Map {
    public int          g_nIDMap;
    public GameObject   g_oGround;
}

public class LoadMapController : MonoBehaviour {
    public Map[] g_arMapList;
    
    void Start () {
        LoadMap();
        ResetCollect();
    }

    private void ResetCollect() {
        ThroughSceneVariables.g_nGoldCollect        = 0;
        ThroughSceneVariables.g_nIAPCollect         = 0;
        ThroughSceneVariables.g_nCore1Collect       = 0;
        ThroughSceneVariables.g_nCore2Collect       = 0;
        ThroughSceneVariables.g_nCore3Collect       = 0;
    }

    private void LoadMap() {
        // The int overload excludes the upper bound, so only 0, 1 or 2 can come up.
        int nRandomMap          = Random.Range(0,3);

        // If no entry has the drawn ID, no background is switched and no ground is built; if
        // several entries share it, each one switches the backgrounds and builds its own row.
        foreach(Map oMap in g_arMapList) {
            if(oMap.g_nIDMap == nRandomMap) {
                if(oMap.g_nIDMap == 0) {
                    Camera.main.transform.Find("BGMap1").gameObject.SetActive(true);
                    Camera.main.transform.Find("BGMap2").gameObject.SetActive(false);
                    Camera.main.transform.Find("BGMap3").gameObject.SetActive(false);
                }

                else if(oMap.g_nIDMap == 1) {
                    Camera.main.transform.Find("BGMap1").gameObject.SetActive(false);
                    Camera.main.transform.Find("BGMap2").gameObject.SetActive(true);
                    Camera.main.transform.Find("BGMap3").gameObject.SetActive(false);
                }

                else {
                    // Any ID other than 0 or 1 lands here, and the only such ID that can be drawn
                    // is 2.
                    Camera.main.transform.Find("BGMap1").gameObject.SetActive(false);
                    Camera.main.transform.Find("BGMap2").gameObject.SetActive(false);
                    Camera.main.transform.Find("BGMap3").gameObject.SetActive(true);
                }

                // Each copy is offset by its own measured width, so with a width of 20 the copies
                // land at x -20, 0 and 20.
                for(int i = -1; i <= 1; i++) {
                    GameObject goGround         = Instantiate(oMap.g_oGround, Vector3.zero, Quaternion.identity, this.transform);
                    float fWidthPrefab          = goGround.GetComponentInChildren<Renderer>().bounds.size.x;
                    // The copy was spawned at the origin, so x is just the offset; y stays at 0
                    // and z is forced to 0.
                    goGround.transform.position = new Vector3(goGround.transform.position.x + fWidthPrefab*i, goGround.transform.position.y, 0f);
                }
            }
        }
    }
}
