/*
 * Plays a star reward effect. AddStar spawns an AppearingStar prefab under the first child and
 * plays RewardSound. In its own coroutine the star grows along ZoomAnimation, flies to the
 * parent's anchor while shrinking to normal size, and pulses the star icon (second child) before
 * it is destroyed.
 */
namespace TelteZo.UI.MainMenu
{
    using System;
    using System.Collections;
    using TelteZo.UI.Common;
    using UnityEngine;

    public class StarAnimator : MonoBehaviour
    {
        public float Size;
        public AnimationCurve ZoomAnimation;
        public AudioClip RewardSound;
        /// <summary>
        /// Inspector trigger: set to true, it adds one star on the next Update, which clears it
        /// again.
        /// </summary>
        public bool Add;

        private AudioSource _audioSource;

        private Transform _appearingStarParent
        {
            get { return this.transform.GetChild(0); }
        }
        
        private Transform _starIcon
        {
            get { return this.transform.GetChild(1); }
        }

        private void Start()
        {
            // AddStar plays through this scene object, so it works only after Start has run.
            this._audioSource = GameObject.Find("AudioSource").GetComponent<AudioSource>();
        }
        
        private void Update()
        {
            if (this.Add)
            {
                this.AddStar();
                this.Add = false;
            }
        }

        public void AddStar(Action callback = null)
        {
            var star = Instantiate(Resources.Load<GameObject>("Prefabs/AppearingStar"), this._appearingStarParent);
            star.gameObject.SetActive(true);
            // Places the star at the world origin, then zeroes its local z so it lies on the
            // parent's plane.
            star.transform.GetComponent<RectTransform>().position = Vector3.zero;
            star.transform.localPosition = new Vector3(star.transform.localPosition.x, star.transform.localPosition.y, 0);
            this._audioSource.PlayOneShot(this.RewardSound);

            this.StartCoroutine(this.AppearingAnimation(star, callback));
        }

        private void OnDisable()
        {
            // Stopped coroutines never reach their Destroy or callback, so remaining stars are
            // removed here.
            this.StopAllCoroutines();

            for (int i = this._appearingStarParent.childCount - 1; i >= 0; i--)
            {
                Destroy(this._appearingStarParent.GetChild(i).gameObject);
            }
        }
        
        private IEnumerator AppearingAnimation(GameObject star, Action callback)
        {
            // Scale is the curve value times Size, so Size is the peak scale when the curve
            // reaches 1.
            yield return Utils.Anim(1, ratio => { star.transform.localScale = Vector3.one * this.ZoomAnimation.Evaluate(ratio) * this.Size; });

            var rect = star.transform.GetComponent<RectTransform>();
            var origPos = rect.anchoredPosition;
            var bump = false;
            yield return Utils.Anim(0.5f, ratio =>
            {
                // The squared ratio speeds the flight up: halfway through the time, a quarter of
                // the distance is covered.
                rect.anchoredPosition = Vector3.Lerp(origPos, Vector3.zero, Mathf.Pow(ratio, 2));
                star.transform.localScale = Vector3.one * Mathf.Lerp(this.Size, 1f, Utils.EaseInOut(ratio));
                // The flag starts the icon pulse only once, past 90%: 0.2 s up to 1.5x, 0.2 s
                // back, then the flying star is destroyed.
                if (ratio >= 0.9f && !bump)
                {
                    bump = true;
                    this.StartCoroutine(Utils.Anim(0.2f, r =>
                    {
                        this._starIcon.localScale = Vector3.one * Mathf.Lerp(1, 1.5f, Utils.EaseInOut(r));
                    }, () =>
                    {
                        this.StartCoroutine(Utils.Anim(0.2f, r =>
                        {
                            this._starIcon.localScale = Vector3.one * Mathf.Lerp(1.5f, 1, Utils.EaseInOut(r));
                        }, () =>
                        {
                            Destroy(star);
                        }));
                    }));
                }
            });
            
            // Runs when the flight ends, while the icon pulse may still be playing.
            callback?.Invoke();
        }
    }
}
