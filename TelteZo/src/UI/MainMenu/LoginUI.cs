/*
 * Reads the trimmed player name and raises SubmitRequested when the name is not blank. A valid
 * submit disables the button, so further clicks on it do nothing.
 */
using System;
using TelteZo.App.MainMenu.Login;
using TelteZo.UI.Common.BaseTypes;
using TMPro;
using UnityEngine.UI;

namespace TelteZo.UI.MainMenu
{
    /// <summary>
    /// First-start screen: the player types a name and submits it once.
    /// </summary>
    public class LoginUI : UIBase, ILoginUI
    {
        public TMP_InputField PlayerNameInputField;
        public Button SubmitButton;

        public event EventHandler SubmitRequested;

        public string PlayerName
        {
            get { return PlayerNameInputField.text.Trim(); }
        }

        public void Submit()
        {
            // For example, "   " trims to an empty name, so nothing is raised and the button stays
            // enabled.
            if (PlayerName.Length == 0)
            {
                return;
            }

            SubmitButton.interactable = false;
            // With no subscriber the event is null, and nothing is raised.
            SubmitRequested?.Invoke(this, EventArgs.Empty);
        }

        private void Awake()
        {
            SubmitButton.onClick.AddListener(Submit);
        }
    }
}
