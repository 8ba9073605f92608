/*
 * Plays a shared building sound while a component's parent is scaled along x, comparing against a
 * scale snapshot each frame.
 */
using UnityEngine;

namespace TelteZo.UI.Game.Building
{
    public class BuildComponentSoundHandler : MonoBehaviour
    {
        private Vector3 _oldScale;
        private AudioSource _audioSource;

        private bool Stretch
        {
            get
            {
                // Reading Stretch updates the snapshot, so it reports an x change above 0.01 since
                // the last read; with no parent, the snapshot resets to zero.
                var result = transform.parent != null && Mathf.Abs(transform.parent.localScale.x - _oldScale.x) > 0.01f;
                _oldScale = (transform.parent != null) ? transform.parent.localScale : Vector3.zero;
                return result;
            }
        }
       

        private void Start()
        {
            _audioSource = GameObject.Find("BuildingAudioSource").GetComponent<AudioSource>();
        }

        private void Update()
        {
            if (!_audioSource.isActiveAndEnabled) return;

            if (Stretch && GetComponent<Renderer>().enabled)
            {
                // A sound already playing is restarted only once it has passed the first third of
                // its clip.
                if(_audioSource.isPlaying && _audioSource.time < _audioSource.clip.length/3)return;

                _audioSource.Play();
            }
        }

    }
}
