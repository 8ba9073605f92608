/*
 * Turns its object by -400 degrees per second about its z axis, and on Start gives the parent's
 * Canvas the main camera, so the parent must carry a Canvas.
 */
namespace TelteZo.UI.MainMenu
{
    using UnityEngine;

    public class Spinner : MonoBehaviour
    {
        private void Start()
        {
            this.transform.parent.gameObject.GetComponent<Canvas>().worldCamera = Camera.main;
        }

        private void Update()
        {
            this.transform.Rotate(Time.deltaTime * -400f * Vector3.forward);
        }
    }
}
