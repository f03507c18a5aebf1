/*
 * Holds the player character's sound clips and plays each through one AudioSource that Start
 * fetches, with one method per clip so other code can trigger them by name. PlayOneShot leaves the
 * source's own clip alone and lets a new sound overlap one still playing, so rapid shots or hits
 * are not cut off.
 */
using UnityEngine;

public class MCSoundController : MonoBehaviour
{
    private AudioSource m_asAudioSource;
    public AudioClip g_acReady;
    public AudioClip g_acShoot;
    public AudioClip g_acGetHit;
    public AudioClip g_acDie;
    public AudioClip g_acAmmoHarras;
    public AudioClip g_acAmmoSlow;
    public AudioClip g_acAmmoStun;
    public AudioClip g_acAmmoDefault;
    public AudioClip g_acSkillDamage;
    public AudioClip g_acSkillArmor;
    public AudioClip g_acSkillSpeed;

    void Start ()
    {
        // Every PlaySound method uses this reference, so none of them can be called before Start
        // runs.
        m_asAudioSource = gameObject.GetComponent<AudioSource>();
    }

    public void PlaySoundReady()
    {
        m_asAudioSource.PlayOneShot(g_acReady);
    }

    public void PlaySoundShoot()
    {
        m_asAudioSource.PlayOneShot(g_acShoot);
    }

    public void PlaySoundGetHit()
    {
        m_asAudioSource.PlayOneShot(g_acGetHit);
    }

    public void PlaySoundDie()
    {
        m_asAudioSource.PlayOneShot(g_acDie);
    }

    public void PlaySoundAmmoHarras()
    {
        m_asAudioSource.PlayOneShot(g_acAmmoHarras);
    }

    public void PlaySoundAmmoSlow()
    {
        m_asAudioSource.PlayOneShot(g_acAmmoSlow);
    }

    public void PlaySoundAmmoStun()
    {
        m_asAudioSource.PlayOneShot(g_acAmmoStun);
    }

    public void PlaySoundAmmoDefault()
    {
        m_asAudioSource.PlayOneShot(g_acAmmoDefault);
    }

    public void PlaySoundSkillDamage()
    {
        m_asAudioSource.PlayOneShot(g_acSkillDamage);
    }

    public void PlaySoundSkillArmor()
    {
        m_asAudioSource.PlayOneShot(g_acSkillArmor);
    }

    public void PlaySoundSkillSpeed()
    {
        m_asAudioSource.PlayOneShot(g_acSkillSpeed);
    }
}
