/*
 * Plays one of three death clips at random on this object's AudioSource, which Start fetches, so
 * PlaySoundDie works only once Start has run.
 */
using UnityEngine;

public class EnemySoundController : MonoBehaviour
{
    private AudioSource m_asAudioSource;
    public AudioClip g_acAudioDie1;
    public AudioClip g_acAudioDie2;
    public AudioClip g_acAudioDie3;

    void Start()
    {
        m_asAudioSource = gameObject.GetComponent<AudioSource>();
    }

    public void PlaySoundDie()
    {
        // The int overload of Random.Range excludes its upper bound, so this gives 0, 1 or 2, one
        // per clip.
        int nRandom = Random.Range(0, 3);

        if (nRandom == 0)
        {
            m_asAudioSource.clip = g_acAudioDie1;
        }
        if (nRandom == 1)
        {
            m_asAudioSource.clip = g_acAudioDie2;
        }
        if (nRandom == 2)
        {
            m_asAudioSource.clip = g_acAudioDie3;
        }

        m_asAudioSource.Play();
    }
}
