/*
 * ZoomDown shrinks the object to 90% in x and y for a pressed look, and ZoomUp restores full size;
 * z stays 1.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonBouncingController : MonoBehaviour
{
	public void ZoomUp ()
	{
		gameObject.transform.localScale = new Vector3 (1.0f, 1.0f, 1.0f);
	}

	public void ZoomDown ()
	{
		gameObject.transform.localScale = new Vector3 (0.9f, 0.9f, 1.0f);
	}
}
