/*
 * Switches a selector's constant highlight on in a given color, or off, immediately.
 */
namespace TelteZo.App.Game.Building.ItemSelecting
{
    using UnityEngine;

    public interface ISelectorComponent
    {
        void ConstantOnImmediate(Color color);
        void ConstantOffImmediate();
    }
}
