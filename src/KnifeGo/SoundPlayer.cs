using UnityEngine;

namespace KnifeGo
{
    /// <summary>
    /// Plays one clip after a delay, then removes its object.
    /// </summary>
    [RequireComponent(typeof(AudioSource))]
    public class SoundPlayer : MonoBehaviour
    {
        private AudioSource comAudio;

        public void PlaySound(AudioClip clip, float volume = 1f, float delay = 0f)
        {
            PlaySound(clip, clip != null ? clip.length : 0f, volume, delay);
        }

        /// <summary>
        /// The object is removed ltime after the clip starts.
        /// </summary>
        public void PlaySound(AudioClip clip, float ltime, float volume, float delay)
        {
            if (comAudio == null)
            {
                comAudio = GetComponent<AudioSource>();
            }
            comAudio.clip = clip;
            comAudio.volume = volume;
            if (delay > 0f)
            {
                comAudio.PlayDelayed(delay);
            }
            else
            {
                comAudio.Play();
            }
            Destroy(gameObject, delay + ltime);
        }
    }
}
