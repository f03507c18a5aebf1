/*
 * Shows a loading screen, then loads "GameScene". Start picks a random tip and resets the timers.
 * FixedUpdate fills the bar over a fixed 1.5 seconds of waiting, then starts the LoadGameScene
 * coroutine once. The coroutine loads the scene asynchronously and shows the bar full near the
 * end.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class LoadingSceneController : MonoBehaviour
{
	private Image m_imgProcessBar;
	private Text m_tvGameTip;
	private GameObject m_goDatabase;

	private float m_fUnrealTimeLoading;
	private bool m_bStartRealLoading;

	// Use this for initialization
	void Start ()
	{
		m_tvGameTip = GameObject.Find ("GameTip").GetComponent<Text> ();
		m_imgProcessBar = GameObject.Find ("LoadingProcessBar").GetComponent<Image> ();
		m_goDatabase = GameObject.Find ("Database");	
		GuideTipDb[] _oGuideTipDbs = m_goDatabase.GetComponent<GuideTipDbLoader> ().m_oGuideTipDbList.GuideTipDbList;
		// The integer Range excludes its upper bound; with 5 tips it draws 0 to 4, and the tip
		// text changes only if a tip's IDGuide equals the number drawn.
		int _nRandomGuide = UnityEngine.Random.Range (0, _oGuideTipDbs.Length);
		foreach (GuideTipDb _oTip in _oGuideTipDbs) {
			if (_oTip.IDGuide == _nRandomGuide) {
				m_tvGameTip.text = _oTip.Description;
			}
		}
		m_fUnrealTimeLoading = 0;
		m_bStartRealLoading = false;
	}

	private IEnumerator LoadGameScene ()
	{
		AsyncOperation _aoLoadGameSceneOperation = SceneManager.LoadSceneAsync ("GameScene");

		while (!_aoLoadGameSceneOperation.isDone) {				
			// When async progress reaches 0.8 the bar is drawn full.
			if (_aoLoadGameSceneOperation.progress >= 0.8f) {
				_aoLoadGameSceneOperation.allowSceneActivation = false;
				m_imgProcessBar.fillAmount = 1.0f;
			}
			if (!_aoLoadGameSceneOperation.allowSceneActivation) {
				_aoLoadGameSceneOperation.allowSceneActivation = true;
			}
			yield return null;
		}
	}

	void FixedUpdate ()
	{
		if (m_fUnrealTimeLoading < 1.5f) {
			m_fUnrealTimeLoading += Time.deltaTime;
			// Dividing by 1.6 caps this stage at about 1.5/1.6 ≈ 0.94, so the bar is never full
			// before real loading starts.
			m_imgProcessBar.fillAmount = m_fUnrealTimeLoading / 1.6f;
		} else if (!m_bStartRealLoading) {
			StartCoroutine (LoadGameScene ());
			// The flag makes sure the coroutine starts only once.
			m_bStartRealLoading = true;
		}
	}

}
