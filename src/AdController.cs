/*
 * Runs a rewarded video ad and hands out its reward. Each frame Update shows or hides the video-ad
 * button. It starts an ad that ShowAd has requested once the "rewardedVideo" placement is ready.
 * After a finished ad has closed, it applies one reward chosen by the flags: reborn, doubled
 * collection, or the daily-reward panel. The ad result callback only sets m_bAdFinished, so the
 * reward itself runs in the next Update after the ad stops showing.
 */
using System;
using UnityEngine.Advertisements;
using UnityEngine;
using UnityEngine.UI;

public class AdController : MonoBehaviour
{
	public bool g_bAdForReborn;
	public bool g_bAdForDouble;

	/// <summary>
	/// Set by ShowAd and cleared only when the ad is actually shown, so a request waits across
	/// frames until the placement is ready.
	/// </summary>
	private bool m_bAdRequest;
	private bool m_bAdFinished;
	/// <summary>
	/// Nothing in this class clears it, so after one ad the video button stays hidden for the life
	/// of this component.
	/// </summary>
	private bool m_bAdShowed;

	// Update is called once per frame
	void Update ()
	{
		// The double-reward button lives on the result board under "CanvasResult"; the others under
		// "Canvas", or under "CanvasResult" where there is no "Canvas".
		GameObject _goDailyRewardButton;
		if (GameObject.Find ("Canvas") && !g_bAdForDouble) {
			_goDailyRewardButton = GameObject.Find ("Canvas").transform.Find ("ButtonVideoAd").gameObject;
		} else {
			_goDailyRewardButton = GameObject.Find ("CanvasResult").transform.Find ("Blur").
				Find ("ResultBoard").Find ("ButtonVideoAd").gameObject;
		}
		// The button shows only when an ad is ready, the network is reachable and no ad has been
		// shown yet.
		if (Advertisement.IsReady () && Application.internetReachability != NetworkReachability.NotReachable && !m_bAdShowed) {
			_goDailyRewardButton.SetActive (true);
			Debug.Log (g_bAdForReborn +", "+ g_bAdForDouble +", "+ PlayerPrefs.GetInt ("DailyVideo"));
			// In daily mode (neither flag set) the button stays hidden unless "DailyVideo" is
			// nonzero; GetInt returns 0 for a missing key, so it starts hidden.
			if (!g_bAdForReborn && !g_bAdForDouble && PlayerPrefs.GetInt ("DailyVideo") == 0) {
				_goDailyRewardButton.SetActive (false);
			}
		} else {
			_goDailyRewardButton.SetActive (false);
		}

		// The flag is cleared before the reward is applied, so each finished ad rewards once.
		if (!Advertisement.isShowing && m_bAdFinished) {
			m_bAdFinished = false;
			if (g_bAdForReborn) {
				GameObject.Find ("Canvas").GetComponent<GameInterruptController> ().CloseResultDialog ();
				GameObject.Find ("Canvas").GetComponent<GameInterruptController> ().RebornMC ();
			} else if (g_bAdForDouble) {
				GameObject.Find ("CanvasResult").GetComponent<GameInterruptController> ().GetCollect ();
				DoubleCollect ();
			} else {
				GameObject.Find ("Canvas").transform.Find ("BlurDailyVideoReward").gameObject.SetActive (true);
			}
		}

		if (m_bAdRequest) {
			if (Advertisement.IsReady ("rewardedVideo")) {
				m_bAdRequest = false;
				var _oOption = new ShowOptions { resultCallback = ShowAdCallbackFunction };
				Advertisement.Show ("rewardedVideo", _oOption);
				m_bAdShowed = true;
			} else {
				Debug.Log ("Ads not avaiable");
			}
		}
	}

	/// <summary>
	/// Gives a 5000 gold reward, sets "DailyVideo" to 0 so the daily button hides again, and saves
	/// through the GameInterruptController on this object.
	/// </summary>
	public void AddDailyVideoRewardGold ()
	{
		ThroughSceneVariables.g_nGold += 5000;
		PlayerPrefs.SetInt ("DailyVideo", 0);
		gameObject.GetComponent<GameInterruptController> ().SavePlayerDb ();
	}

	private void DoubleCollect ()
	{
		GameObject _goResults = GameObject.Find ("CanvasResult").transform.
			Find ("Blur").Find ("ResultBoard").
			Find ("Collection").gameObject;			
		// GetComponentInChildren<Transform> returns Collection's own transform, and foreach over a
		// Transform visits its direct children, so each slot is checked once.
		foreach (Transform _tfSlot in _goResults.GetComponentInChildren<Transform>()) {
			string _sTextValue = _tfSlot.Find ("Value").GetComponent<Text> ().text;
			// Slots whose text is exactly "0" are left alone; "12" becomes "12x2".
			if (_sTextValue.CompareTo ("0") != 0) {
				_tfSlot.Find ("Value").GetComponent<Text> ().text = _sTextValue + "x2";
			}
		}
	}

	public void ShowAd (string p_sZone = "")
	{
		ThroughSceneVariables.g_bAdShowed = true;
		if (string.Equals (p_sZone, string.Empty)) {
			p_sZone = null;
		}
		// Nothing is shown here; Update shows the ad on a later frame.
		m_bAdRequest = true;
	}

	/// <summary>
	/// Only Finished leads to a reward; Skipped and Failed just log.
	/// </summary>
	private void ShowAdCallbackFunction (ShowResult p_oShowResult)
	{
		switch (p_oShowResult) {
		case ShowResult.Finished:
			AdFinishedHandle ();
			break;
		case ShowResult.Skipped:
			AdSkipedHandle ();
			break;
		case ShowResult.Failed:
			AdFailedHandle ();
			break;
		default:
			break;
		}
	}

	private void AdFinishedHandle ()
	{
		Debug.Log ("Ad finished");
		m_bAdFinished = true;
	}

	private void AdSkipedHandle ()
	{
		Debug.Log ("Ad skipeed");
		if (GameObject.Find ("Blur")) {
			Debug.Log ("Blur");
		}
	}

	private void AdFailedHandle ()
	{
		Debug.Log ("Ad failed");
		if (GameObject.Find ("Blur")) {
			Debug.Log ("Blur");
		}
	}
}
