using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// List entry that records which item the upgrade dialog should open.
/// </summary>
public class UpgradeItemPrefabController : MonoBehaviour {
	public int m_nIDItem;
	private GameObject m_goTextLevel;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void SelectItemUpgrading () {
		// The dialog reads this ID in OnEnable, so it must be set before the dialog is shown.
		ThroughSceneVariables.g_nIDItemUpgrading = m_nIDItem;
	}
}
