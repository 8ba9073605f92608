using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace TelteZo.UI.Common.BaseTypes
{
    /// <summary>
    /// Base class for the UI switchers. Used by <see cref="Game.GameUISwitcher"/> and
    /// <see cref="MainMenu.MainMenuUISwitcher"/> through <see cref="StarShopUISwitcherBase"/>.
    /// </summary>
    public abstract class UISwitcherBase : MonoBehaviour
    {
        public GameObject StarShopUI;

        #region Members to Override

        protected abstract IList<GameObject> GetAllUIObjects();

        #endregion Members to Override

        #region Public API

        protected GameObject CurrentUI
        {
            get { return GetAllUIObjects().FirstOrDefault(ui => ui.activeSelf); }
        }
        
        #endregion Public API

        #region Helpers

        protected void SwitchToUI(params GameObject[] selectedUIs)
        {
            foreach (var ui in this.GetAllUIObjects())
            {
                // Set as active only if the gameObject is in the selected parameter list
                var isSelected = selectedUIs.ToList().Contains(ui);
                ui.SetActive(isSelected);
            }
        }
        
        #endregion Helpers
    }
}
