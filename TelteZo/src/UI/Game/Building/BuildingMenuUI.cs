/*
 * Building screen menu that turns button presses into events for the main menu, rover shop, rover
 * gallery, build reset and division info.
 */
using System;
using TelteZo.App.Game.Building.UI;
using TelteZo.UI.Common;
using TelteZo.UI.Common.BaseTypes;
using UnityEngine;
using UnityEngine.UI;

namespace TelteZo.UI.Game.Building
{
    public class BuildingMenuUI : UIBase, IBuildingMenuUI
    {
        public AudioClip MainMenuButtonTapSound;
        public AudioSource AudioSource;
        public Button DivisionInfoButton;

        /// <summary>
        /// Each event starts with an empty handler, so raising it needs no null check even with no
        /// subscribers.
        /// </summary>
        public event EventHandler ShowMainMenuRequested = (a, b) => { };
        public event EventHandler ShowRoverShopRequested = (a, b) => { };
        public event EventHandler ShowRoverGalleryRequested = (a, b) => { };
        public event EventHandler ResetBuildRequested = (a, b) => { };
        public event EventHandler ShowDivisionInfoRequested = (a, b) => { };

        public bool DivisionInfoButtonIsEnabled
        {
            // Setting this to false keeps the button visible but blocks clicks.
            set { DivisionInfoButton.interactable = value; }
        }

        public void ResetBuild()
        {
            ResetBuildRequested(this, EventArgs.Empty);
        }

        public void ShowMainMenu()
        {
            // The tap sound plays through the preserved audio object, if one exists, before the
            // request is raised; the AudioSource field is not used here.
            var preservedObject = FindObjectOfType<PreserveBetweenScenesAudioSource>();
            if (preservedObject != null) preservedObject.PlayOneShot(MainMenuButtonTapSound);
            ShowMainMenuRequested(this, EventArgs.Empty);
        }

        public void ShowShop()
        {
            ShowRoverShopRequested(this, EventArgs.Empty);
        }

        public void ShowDivisionInfo()
        {
            ShowDivisionInfoRequested(this, EventArgs.Empty);
        }

        public void ShowRoverGallery()
        {
            ShowRoverGalleryRequested(this, EventArgs.Empty);
        }
    }

}
