/*
 * Picks the speaker icon for a volume: exactly 0 shows mute, anything up to 0.5 shows low, and
 * anything above 0.5 shows high.
 */
using UnityEngine;
using UnityEngine.UI;

public class SoundIconController : MonoBehaviour
{
    public Sprite g_imgIconHigh;
    public Sprite g_imgIconLow;
    public Sprite g_imgIconMute;

    public void UpdateIcon(float p_fVolume)
    {
        if (p_fVolume == 0)
        {
            gameObject.GetComponent<Image>().sprite = g_imgIconMute;
        }
        else if (p_fVolume <= 0.5f)
        {
            gameObject.GetComponent<Image>().sprite = g_imgIconLow;
        }
        else
        {
            gameObject.GetComponent<Image>().sprite = g_imgIconHigh;
        }
    }
}
