/*
 * Plays looping music through one audio source and short click and toggle sounds through another,
 * so the two volumes are set separately; the instance that woke last is the one reached through
 * Instance.
 */
using UnityEngine;

namespace EVROVIA.TD
{
    /// <summary>
    /// Music and effect sounds through the engine's audio sources.
    /// </summary>
    public class SoundManager : MonoBehaviour
    {
        public static SoundManager Instance;

        public AudioSource MusicSource;
        public AudioSource SfxSource;

        public AudioClip MusicClip;
        public AudioClip NormalClickClip;
        public AudioClip CancelClickClip;
        public AudioClip ToggleOnClip;
        public AudioClip ToggleOffClip;

        protected void Awake()
        {
            Instance = this;
        }

        public void StartSound()
        {
            MusicSource.clip = MusicClip;
            // Looping keeps the music going until the source is stopped, and Play starts the clip
            // from its beginning on each StartSound call.
            MusicSource.loop = true;
            MusicSource.Play();
        }

        public void SetMusicVolume(float volume)
        {
            MusicSource.volume = volume;
        }

        public void SetSfxVolume(float volume)
        {
            SfxSource.volume = volume;
        }

        public void PlayNormalClick()
        {
            // PlayOneShot lets several clicks overlap on the same source without replacing its
            // clip or cutting one another off.
            SfxSource.PlayOneShot(NormalClickClip);
        }

        public void PlayCancelClick()
        {
            SfxSource.PlayOneShot(CancelClickClip);
        }

        public void PlayToggle(bool isOn)
        {
            SfxSource.PlayOneShot(isOn ? ToggleOnClip : ToggleOffClip);
        }
    }
}
