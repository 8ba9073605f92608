using TelteZo.App.Game.Building.ItemSelecting;
using UnityEngine;

namespace TelteZo.UI.Game.Building
{
    /// <summary>
    /// The ring around a part of the build that marks it as selected or as the target of a
    /// temporary part; hidden until switched on.
    /// </summary>
    public class SelectorComponent : MonoBehaviour, ISelectorComponent
    {
        public SpriteRenderer SelectorRenderer;

        public void ConstantOnImmediate(Color color)
        {
            SelectorRenderer.color = color;
            SelectorRenderer.enabled = true;
        }

        public void ConstantOffImmediate()
        {
            SelectorRenderer.enabled = false;
        }

        protected void Awake()
        {
            SelectorRenderer.enabled = false;
        }
    }
}
