/*
 * A timed notification icon. Once both SetDuration and SetSprite have been called, in either
 * order, Update drains the fill of the child "IconNotification" from full toward empty over the
 * duration. It destroys the object when the time runs out.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class IconNotificationController : MonoBehaviour
{
	//Attribute
	private float m_fDuration;

	private float m_fDurationCounter;

	private bool m_bDurationLoaded;

	private bool m_bImageLoaded;

	// Update is called once per frame
	void Update ()
	{
		if (m_bDurationLoaded && m_bImageLoaded) {
			// Time left until the end time; with a duration of 4 set at time 10, at time 13 the
			// fill is 1/4 = 0.25.
			float _fLiveTime = m_fDurationCounter - Time.time;
			if (_fLiveTime > 0) {
				transform.Find ("IconNotification").GetComponent<Image> ().fillAmount = _fLiveTime / m_fDuration;
			} else {
				Destroy (gameObject);
			}
		}
	}

	public void SetDuration (float p_fDuration)
	{
		// Stored as an absolute end time and not as a countdown.
		m_fDurationCounter = Time.time + p_fDuration;
		m_fDuration = p_fDuration;
		m_bDurationLoaded = true;
	}

	public void SetSprite (Sprite p_spImage)
	{
		gameObject.GetComponent<Image> ().sprite = p_spImage;
		transform.Find ("IconNotification").GetComponent<Image> ().sprite = p_spImage;
		m_bImageLoaded = true;
	}
}
