/*
 * Keeps one audio source object across scene loads for one-shot clips; any extra copy found in
 * Awake destroys its game object.
 */
using UnityEngine;

namespace TelteZo.UI.Common
{
    public class PreserveBetweenScenesAudioSource : MonoBehaviour
    {
        private AudioSource _audioSource;

        protected void Awake()
        {
            DontDestroyOnLoad(this);

            var count = FindObjectsOfType(GetType()).Length;
            if (count > 1) Destroy(gameObject);

            _audioSource = GetComponent<AudioSource>();
        }

        public void PlayOneShot(AudioClip clip)
        {
            _audioSource.PlayOneShot(clip);
        }


    }
}
