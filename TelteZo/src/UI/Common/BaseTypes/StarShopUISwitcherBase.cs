/*
 * Lets a UI switcher open the star shop and later restore the set of UI objects that were active
 * just before it opened.
 */
using System.Collections.Generic;
using System.Linq;
using TelteZo.App.StarShopping;
using TelteZo.App.StarShopping.UI;
using UnityEngine;

namespace TelteZo.UI.Common.BaseTypes
{
    public abstract class StarShopUISwitcherBase : UISwitcherBase, IStarShopUISwitcher
    {
        private List<GameObject> _uisBeforeSwitchingStarShopUI = new List<GameObject>();

        public void HideStarShopUI()
        {
            // Without an earlier SwitchToStarShopUI this passes an empty array, since the list
            // starts empty.
            SwitchToUI(_uisBeforeSwitchingStarShopUI.ToArray());
        }

        public void SwitchToStarShopUI()
        {
            _uisBeforeSwitchingStarShopUI = GetAllUIObjects().Where(o => o.activeSelf).ToList();
            SwitchToUI(StarShopUI);
        }

    }
}
