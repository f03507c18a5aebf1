/*
 * Keeps this AudioSource's volume equal to the shared sound volume. It polls every frame and
 * writes to the source only when the shared value differs from the last one applied.
 */
using UnityEngine;

public class SoundVolumeController : MonoBehaviour
{
    private float m_fVolume;
    private AudioSource m_asAudioSource;

    void Start ()
    {
        m_asAudioSource = gameObject.GetComponent<AudioSource>();
        m_fVolume = ThroughSceneVariables.g_fSoundVolume;
        m_asAudioSource.volume = m_fVolume;
    }

    void Update ()
    {
        if (m_fVolume != ThroughSceneVariables.g_fSoundVolume)
        {
            m_fVolume = ThroughSceneVariables.g_fSoundVolume;
            m_asAudioSource.volume = m_fVolume;
        }
    }
}
