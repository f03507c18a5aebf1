/*
 * Starts loading MenuScene in the background at once, but holds back its activation until 6.5
 * seconds have passed (signalled by IntroDone through Invoke) and the load has reached 0.8
 * progress.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class IntroSceneController : MonoBehaviour {
    public bool g_bIntroDone;

    void Start () {
        g_bIntroDone                                    = false;
		StartCoroutine(LoadGameScene());
        Invoke("IntroDone", 6.5f);
	}

    private IEnumerator LoadGameScene () {
        AsyncOperation _aoLoadGameSceneOperation        = SceneManager.LoadSceneAsync("MenuScene");

        while(!_aoLoadGameSceneOperation.isDone) {
            // Activation is held back again every frame. Unity stops progress at 0.9 while
            // activation is held, so the 0.8 check can still be met.
            _aoLoadGameSceneOperation.allowSceneActivation = false;
            if(_aoLoadGameSceneOperation.progress >= 0.8f && g_bIntroDone) {
                _aoLoadGameSceneOperation.allowSceneActivation = true;
            }

            yield return null;
        }
    }

    private void IntroDone() {
        g_bIntroDone = true;
    }
}
