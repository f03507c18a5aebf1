using UnityEngine;
using UnityEngine.UI;

public class SettingSceneController : MonoBehaviour {

	void Start () {
		// Sliders start from the stored volumes; values outside a slider's range are clamped by
		// the Slider.
		transform.Find("Sound").GetComponent<Slider>().value = ThroughSceneVariables.g_fSoundVolume;
		transform.Find("SoundFX").GetComponent<Slider>().value = ThroughSceneVariables.g_fSoundFXVolume;
	}

	// The Sound slider's handler: keeps its value as the music volume and saves it.
	public void ChangeSoundVolume (float p_fVolume) {
		ThroughSceneVariables.g_fSoundVolume = p_fVolume;
		GameObject.Find("GameInterupt").GetComponent<GameInterruptController>().SavePlayerDb();
	}

	// The SoundFX slider's handler: keeps its value as the effects volume and saves it.
	public void ChangeSoundFXVolume (float p_fVolume) {
		ThroughSceneVariables.g_fSoundFXVolume = p_fVolume;
		GameObject.Find("GameInterupt").GetComponent<GameInterruptController>().SavePlayerDb();
	}
}
