/*
 * A singleton that plays one sound at a time through an AudioSource it adds to its own object.
 * Each call replaces the clip, pitch and loop flag and restarts playback. Nothing plays while
 * UIManager.isSoundsActive is false or the clip is null.
 */
using UnityEngine;
using TeltaNix.Utils;

namespace TeltaNix.Audio
{
    public class AudioPlayer : Singleton<AudioPlayer>
    {
        private AudioSource audioSource;
        private AudioClip clickClip;

        protected override void Awake()
        {
            base.Awake();
            audioSource = gameObject.AddComponent<AudioSource>();
            // 4410 samples at 44100 Hz in one channel make a 0.1-second clip.
            clickClip = AudioClip.Create("click", 4410, 1, 44100, false);
        }

        public void PlaySFX(float pitch = 1f)
        {
            PlaySFX(clickClip, pitch);
        }

        public void PlaySFX(AudioClip clip, float pitch = 1f, bool loop = false)
        {
            if (!UIManager.isSoundsActive || clip == null)
            {
                return;
            }
            audioSource.clip = clip;
            audioSource.pitch = pitch;
            audioSource.loop = loop;
            audioSource.Play();
        }
    }
}
