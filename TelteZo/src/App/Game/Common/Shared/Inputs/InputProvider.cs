using UnityEngine;

namespace TelteZo.App.Game.Common.Shared.Inputs
{
    /// <summary>
    /// The player's pointer in screen coordinates.
    /// </summary>
    public abstract class InputProvider
    {
        public abstract Vector3 GetInputPosition();

        public abstract bool IsInputDown();
    }
}
