/*
 * Shows the result board, whose effect animation follows whether the mission was completed. Five
 * collection counters count up toward the totals held in ThroughSceneVariables. The counting runs
 * each frame only while the Collection zone's x scale is exactly 1, and it reads each counter's
 * current value back from its own label text.
 */
using UnityEngine;
using UnityEngine.UI;

public class ResultDialogController : MonoBehaviour {

	// Picks the animation each time the board is shown, as a revived player can still win.
	void OnEnable () {
		if (ThroughSceneVariables.g_bMissionCompleted) {
			transform.Find("Effect").GetComponent<Spine.Unity.SkeletonAnimation>().state.SetAnimation(0,"complete_idle",true);
		} else {
			transform.Find("Effect").GetComponent<Spine.Unity.SkeletonAnimation>().state.SetAnimation(0,"fail_idle",true);
		}
	}
	
	void Update () {
		GameObject l_oCollectionZone = transform.Find("Collection").gameObject;
		// The exact comparison to 1 means no counting happens while the zone has any other scale.
		if (l_oCollectionZone.transform.localScale.x==1) {
			int l_nTempResult = 0;
			// A label that does not parse as an integer stops this frame's update, leaving it and
			// the counters after it unchanged.
			if (!int.TryParse(l_oCollectionZone.transform.Find("Gold").Find("Value").GetComponent<Text>().text,out l_nTempResult))
				return;
			if (l_nTempResult!=ThroughSceneVariables.g_nGoldCollect) {
				int l_nTemp = ThroughSceneVariables.g_nGoldCollect - l_nTempResult;
				// While the gap exceeds 7, each frame closes it by a seventh, truncated, and then
				// the value snaps to the total. From 0 toward 100 the label reads 14, 26, 36 and
				// so on, and a gap of 8 moves by 1 until 7 or less remains. Negative gaps move
				// down the same way.
				if (Mathf.Abs(l_nTemp)>7)
					l_nTempResult+=(l_nTemp/7);
				else
					l_nTempResult+=l_nTemp;
			}
			l_oCollectionZone.transform.Find("Gold").Find("Value").GetComponent<Text>().text = l_nTempResult.ToString();
			// The same stepping repeats for IAP, Core1, Core2 and Core3, each against its own
			// total.
			if (!int.TryParse(l_oCollectionZone.transform.Find("IAP").Find("Value").GetComponent<Text>().text,out l_nTempResult))
				return;
			if (l_nTempResult!=ThroughSceneVariables.g_nIAPCollect) {
				int l_nTemp = ThroughSceneVariables.g_nIAPCollect - l_nTempResult;
				if (Mathf.Abs(l_nTemp)>7)
					l_nTempResult+=(l_nTemp/7);
				else
					l_nTempResult+=l_nTemp;
			}
			l_oCollectionZone.transform.Find("IAP").Find("Value").GetComponent<Text>().text = l_nTempResult.ToString();
			if (!int.TryParse(l_oCollectionZone.transform.Find("Core1").Find("Value").GetComponent<Text>().text,out l_nTempResult))
				return;
			if (l_nTempResult!=ThroughSceneVariables.g_nCore1Collect) {
				int l_nTemp = ThroughSceneVariables.g_nCore1Collect - l_nTempResult;
				if (Mathf.Abs(l_nTemp)>7)
					l_nTempResult+=(l_nTemp/7);
				else
					l_nTempResult+=l_nTemp;
			}
			l_oCollectionZone.transform.Find("Core1").Find("Value").GetComponent<Text>().text = l_nTempResult.ToString();
			if (!int.TryParse(l_oCollectionZone.transform.Find("Core2").Find("Value").GetComponent<Text>().text,out l_nTempResult))
				return;
			if (l_nTempResult!=ThroughSceneVariables.g_nCore2Collect) {
				int l_nTemp = ThroughSceneVariables.g_nCore2Collect - l_nTempResult;
				if (Mathf.Abs(l_nTemp)>7)
					l_nTempResult+=(l_nTemp/7);
				else
					l_nTempResult+=l_nTemp;
			}
			l_oCollectionZone.transform.Find("Core2").Find("Value").GetComponent<Text>().text = l_nTempResult.ToString();
			if (!int.TryParse(l_oCollectionZone.transform.Find("Core3").Find("Value").GetComponent<Text>().text,out l_nTempResult))
				return;
			if (l_nTempResult!=ThroughSceneVariables.g_nCore3Collect) {
				int l_nTemp = ThroughSceneVariables.g_nCore3Collect - l_nTempResult;
				if (Mathf.Abs(l_nTemp)>7)
					l_nTempResult+=(l_nTemp/7);
				else
					l_nTempResult+=l_nTemp;
			}
			l_oCollectionZone.transform.Find("Core3").Find("Value").GetComponent<Text>().text = l_nTempResult.ToString();
		}
	}
}
