/*
 * Shows the settings panel with a fade-in and applies the graphics and music toggles. Awake
 * gathers every Image and text under the settings box, plus the title, as fade targets. Each
 * enable resets their alpha, fades them in and loads the toggles' defaults from PlayerPrefs. The
 * toggle methods act only when the value changes, and only the music choice is saved.
 */
using UnityEngine;
using UnityEngine.UI;
using TelteZo.UI.Common;
using TelteZo.UI.Common.BaseTypes;
using System.Collections.Generic;
using TMPro;
using TelteZo.UI.Game.DivisionStatistics;

namespace TelteZo.UI.MainMenu {
    public class MenuSettingsUI : UIWithBlackBackPanel {
        
        #region Public fields

        public TextMeshProUGUI TitleText;
        public GameObject SettingsBoxParent;
        public AudioSource MenuMusic;
        
        public ToggleSelectionSlider GraphicsToggle;
        public ToggleSelectionSlider MusicToggle;

        #endregion Public fields

        #region Non-public fields

        private List<object> _fadeTargets;
        
        #endregion Non-public fields

        #region MonoBehaviour methods

        private void Awake() {
            // The targets are collected once, so children added later are not faded.
            _fadeTargets = new List<object>();
            Utils.IterateChildren(SettingsBoxParent, go => {
                Image img = go.GetComponent<Image>();
                if (img != null) {
                    _fadeTargets.Add(img);
                }

                TextMeshProUGUI text = go.GetComponent<TextMeshProUGUI>();
                if (text != null) {
                    _fadeTargets.Add(text);
                }
            }, true);

            _fadeTargets.Add(TitleText);
        }

        protected override void OnEnable() {
            base.OnEnable();
            ResetAlphaColor(_fadeTargets.ToArray());
            StartCoroutine(base.FadeIn(_fadeTargets.ToArray()));
            
            if (PlayerPrefs.HasKey("Music")) {
                // A stored 1 means on, any other stored value means off, and a missing key
                // defaults to on.
                MusicToggle.DefaultValue = PlayerPrefs.GetInt("Music") == 1 ? true : false;
            }
            else {
                MusicToggle.DefaultValue = true;
            }

            if (PlayerPrefs.HasKey("UnityGraphicsQuality")) {
                // A stored 0 means low quality, any other value means high, and a missing key
                // defaults to high.
                GraphicsToggle.DefaultValue = PlayerPrefs.GetInt("UnityGraphicsQuality") == 0 ? false : true;
            }
            else {
                GraphicsToggle.DefaultValue = true;
            }
        }
        
        #endregion MonoBehaviour methods

        #region Public methods
        
        public void ToggleGraphics(bool isHigh) {
            if (GraphicsToggle.Value != isHigh) {
                GraphicsToggle.Value = isHigh;
                
                // Uses quality level 3 for high and 0 for low; this choice is not written to
                // PlayerPrefs here.
                QualitySettings.SetQualityLevel(isHigh ? 3 : 0);
            }
        }

        public void ToggleMusic(bool isOn) {
            if (MusicToggle.Value != isOn) {
                MusicToggle.Value = isOn;
                
                if (isOn) {
                    MenuMusic.Play();
                }
                else {
                    MenuMusic.Stop();
                }

                // Saved as 1 or 0, the form read back here in OnEnable and in MainMenuUI.Awake.
                PlayerPrefs.SetInt("Music", isOn ? 1 : 0);
            }
        }
        
        #endregion Public methods
    }
}
