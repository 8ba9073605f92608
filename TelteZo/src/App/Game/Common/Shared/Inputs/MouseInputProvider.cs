using UnityEngine;

namespace TelteZo.App.Game.Common.Shared.Inputs
{
    /// <summary>
    /// Reads the primary mouse button; the engine reports a single touch as this button too.
    /// </summary>
    public class MouseInputProvider : InputProvider
    {
        public override Vector3 GetInputPosition()
        {
            return Input.mousePosition;
        }

        public override bool IsInputDown()
        {
            return Input.GetMouseButton(0);
        }
    }
}
