using TelteZo.UI.Common;
using UnityEngine;

namespace TelteZo.UI.Game.DivisionStatistics
{
    /// <summary>
    /// Two-option selector whose handle slides to the chosen side; the default is placed at once
    /// when the screen opens, a new value slides there.
    /// </summary>
    public class ToggleSelectionSlider : MonoBehaviour
    {
        public Transform Handle;
        public float SlideDistance;

        private bool _value;

        public bool Value
        {
            get { return _value; }
            set
            {
                _value = value;
                var start = Handle.localPosition;
                var target = GetHandlePosition();
                if (isActiveAndEnabled)
                {
                    StartCoroutine(Utils.Anim(0.2f, ratio => Handle.localPosition = Vector3.Lerp(start, target, Utils.EaseInOut(ratio))));
                }
                else
                {
                    Handle.localPosition = target;
                }
            }
        }

        public bool DefaultValue
        {
            set
            {
                _value = value;
                Handle.localPosition = GetHandlePosition();
            }
        }

        private Vector3 GetHandlePosition()
        {
            return new Vector3((_value ? 0.5f : -0.5f) * SlideDistance, Handle.localPosition.y, Handle.localPosition.z);
        }
    }
}
