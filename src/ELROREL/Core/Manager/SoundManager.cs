namespace ELROREL.Core.Manager
{
    using UnityEngine;
    using ELROREL.Core.Data;

    public class SoundManager : MonoBehaviour
    {
        private AudioSource _audioSource = null;

        /// <summary>
        /// Plays the clip PathData.SOUND_PATH + name once, through the AudioSource on the manager object.
        /// </summary>
        public void PlayEF(string name, float pitch, float volume)
        {
            if (_audioSource == null)
            {
                _audioSource = gameObject.AddComponent<AudioSource>();
            }
            AudioClip clip = Resources.Load<AudioClip>(PathData.SOUND_PATH + name);
            _audioSource.pitch = pitch;
            _audioSource.PlayOneShot(clip, volume);
        }
    }
}
