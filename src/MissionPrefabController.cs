/*
 * Fills one mission card from its mission records and makes that card the chosen one when it is
 * pressed. SetupMission stores both records, scales the goal by the mission level, and writes the
 * icon, name and description. SelectMission later copies the stored records into
 * ThroughSceneVariables, enables the start button, and resets every sibling card before
 * highlighting this one, so SetupMission must run first.
 */
using UnityEngine;
using UnityEngine.UI;

public class MissionPrefabController : MonoBehaviour {
	public Mission g_oMission;
	public MissionDb g_dbMissionDb;
	public Sprite[] g_arIconMissionList;
	
	public void SetupMission (Mission p_oMission,MissionDb p_dbMissionDb) {
		g_oMission = p_oMission;
		g_dbMissionDb = p_dbMissionDb;

		// The scale factor is (1+PassIncrease/100) raised to LevelMission-1. Level 3 with
		// PassIncrease 10 gives 1.1*1.1 = 1.21, so CollectCount 50 shows as (int)60.5 = 60. Level
		// 1 or lower keeps the factor at 1.
		float l_fMultiplier = 1;
		for (int l_nCount=1;l_nCount<g_dbMissionDb.LevelMission;l_nCount++) {
			l_fMultiplier *= (1+g_dbMissionDb.PassIncrease/100f);
		}
		if (g_dbMissionDb.TimeEnd>0) {
			transform.Find("Icon").GetComponent<Image>().sprite = g_arIconMissionList[4];
			transform.Find("Name").GetComponent<Text>().text = "Survive";
			transform.Find("Description").GetComponent<Text>().text = "Survive after "+((int)(l_fMultiplier*g_dbMissionDb.TimeEnd)).ToString()+" seconds";
		}
		if (g_dbMissionDb.CollectCount>0) {
			transform.Find("Icon").GetComponent<Image>().sprite = g_arIconMissionList[0];
			transform.Find("Name").GetComponent<Text>().text = "Treasure Item";
			transform.Find("Description").GetComponent<Text>().text = "Collect "+((int)(l_fMultiplier*g_dbMissionDb.CollectCount)).ToString()+" module";
		}
		if (g_dbMissionDb.KillCount>0) {
			transform.Find("Icon").GetComponent<Image>().sprite = g_arIconMissionList[1];
			transform.Find("Name").GetComponent<Text>().text = "Kill Zone";
			transform.Find("Description").GetComponent<Text>().text = "Kill "+((int)(l_fMultiplier*g_dbMissionDb.KillCount)).ToString()+" monsters";
		}
		if (g_dbMissionDb.RoadCount>0) {
			transform.Find("Icon").GetComponent<Image>().sprite = g_arIconMissionList[2];
			transform.Find("Name").GetComponent<Text>().text = "Go to the finish";
			transform.Find("Description").GetComponent<Text>().text = "Go "+((int)(l_fMultiplier*g_dbMissionDb.RoadCount)).ToString()+" km";
		}
		// Each positive field overwrites the card, so when several are set the last one checked
		// wins; this one ignores the multiplier.
		if (g_dbMissionDb.WrongDefense>0) {
			transform.Find("Icon").GetComponent<Image>().sprite = g_arIconMissionList[3];
			transform.Find("Name").GetComponent<Text>().text = "Defence";
			transform.Find("Description").GetComponent<Text>().text = "Defence the gate";
		}
	}
	
	public void SelectMission () {
		ThroughSceneVariables.g_oMission = g_oMission;
		ThroughSceneVariables.g_dbMissionDb = g_dbMissionDb;
		GameObject.Find("ButtonStart").GetComponent<Button>().interactable = true;
		GameObject.Find("ButtonStart").transform.Find("Text").GetComponent<Text>().text = "Start";
		// Walks the direct children of the parent, this card included, so this card is reset too
		// and then highlighted again below.
		foreach(Transform l_goChild in transform.parent.GetComponentInChildren<Transform>()) {
			if (l_goChild.GetComponent<MissionPrefabController>().g_oMission.MissionStatus==1)
				l_goChild.GetComponent<Button>().interactable=false;
			l_goChild.Find("Selected").gameObject.SetActive(false);
			l_goChild.localScale = new Vector3(0.95f,0.95f,0.95f);
		}
		transform.Find("Selected").gameObject.SetActive(true);
		transform.localScale = new Vector3(1,1,1);
	}
}
