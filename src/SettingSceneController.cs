using UnityEngine;
using UnityEngine.UI;

public class SettingSceneController : MonoBehaviour {

	void Start () {
		// Sliders start from the stored volumes; values outside a slider's range are clamped by
		// the Slider.
		transform.Find("Sound").GetComponent<Slider>().value = ThroughSceneVariables.g_fSoundVolume;
		transform.Find("SoundFX").GetComponent<Slider>().value = ThroughSceneVariables.g_fSoundFXVolume;
	}

	// Both sliders' handler: keeps their values as the stored volumes and saves them.
	public void ChangeVolume () {
		ThroughSceneVariables.g_fSoundVolume = transform.Find("Sound").GetComponent<Slider>().value;
		ThroughSceneVariables.g_fSoundFXVolume = transform.Find("SoundFX").GetComponent<Slider>().value;
		GameObject.Find("GameInterupt").GetComponent<GameInterruptController>().SavePlayerDb();
	}
}
