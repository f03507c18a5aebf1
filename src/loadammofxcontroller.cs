/*
 * When the scene starts, opens the ammo FX dialog through the GameInterruptController on this same
 * object.
 */
using UnityEngine;
using UnityEngine.UI; 

public class LoadAmmoFXController : MonoBehaviour {

	void Start () {
		gameObject.GetComponent<GameInterruptController>().ShowAmmoFXDialog(); 
	}
}
