/*
 * Switches the main menu scene between the planet menu, login and star shop screens by handing one
 * of the objects listed in GetAllUIObjects to the base class's SwitchToUI.
 */
using System.Collections.Generic;
using TelteZo.App.MainMenu.UI;
using TelteZo.UI.Common;
using TelteZo.UI.Common.BaseTypes;
using UnityEngine;

namespace TelteZo.UI.MainMenu {
    public class MainMenuUISwitcher : StarShopUISwitcherBase, IMainMenuUISwitcher {

        #region Public fields

        public GameObject MenuUI;
        public GameObject LoginUI;

        #endregion Public fields

        #region IUISwitcher implementation

        public void SwitchToPlanetUI() {
            SwitchToUI(MenuUI);
        }

        #endregion IUISwitcher implementation

        #region IMainMenuUISwitcher implementation

        public void SwitchToLoginUI() {
            SwitchToUI(LoginUI);
        }


        #endregion IMainMenuUISwitcher implementation

        /// <summary>
        /// Lists every screen the base switcher manages, including the star shop object held by the
        /// base class.
        /// </summary>
        protected override IList<GameObject> GetAllUIObjects() {
            return new List<GameObject>() { MenuUI, LoginUI, StarShopUI };
        }
    }
}
