/*
 * Connects the building screen's widgets to the rest of the game: Unity button callbacks are
 * turned into parameterless events, and the game pushes counters and enable flags back through
 * setters. Interactability follows two layers: FunctionalityIsEnabled gates the Go and Practise
 * buttons together with their own enable flags, and zoom mode overrides them again in ToggleZoom.
 * Zoom mode fades the surrounding widgets through FadeColor coroutines and raises
 * DisableBuildRequested or EnableBuildRequested. Message boxes and the upgrade note are shown by
 * coroutines that wait for the canvas to be active. Every Show… message helper raises
 * DisableBuildRequested before it opens and EnableBuildRequested when it is dismissed.
 */
using System;
using System.Collections;
using TMPro;
using TelteZo.App.Game.Building;
using TelteZo.App.Game.Building.UI;
using TelteZo.CoreObjects.Players;
using TelteZo.Domain.Game.Building.Components.BaseTypes;
using TelteZo.Domain.Game.Building.Creating.PivotConnections;
using TelteZo.UI.Common;
using TelteZo.UI.Common.BaseTypes;
using TelteZo.UI.Game.DivisionStatistics;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace TelteZo.UI.Game.Building
{
    public class BuildingUI : UIBase, IBuildingUI
    {
        /// <summary>
        /// Its GameObject doubles as the canvas whose activeSelf the note coroutines wait on, and
        /// it receives the "barSelection" integer when the connection material changes.
        /// </summary>
        public Animator UIAnimationController;

        #region UI Elements

        public Toggle GridButton;
        public Toggle ZoomButton;
        public Transform BuildArea;

        public TextMeshProUGUI WheelCounter;
        public TextMeshProUGUI SpringCounter;
        public TextMeshProUGUI RemainingRacesCounter;
        public TextMeshPro ZeroRacesHelpText;
        public TextMeshProUGUI MoneyText;
        public TextMeshProUGUI StarsText;
        public TextMeshProUGUI MassText;
        public Button PractiseButton;
        public Button GoButton;
        public Button RemoveButton;
        public Button BuyMoreRacesButton;
        public Button ResetBuildButton;
        public AudioSource AudioSource;
        public AudioClip ButtonTapAudioClip;
        public GameObject UpgradePartsPanel;
        public MessageBox MessageBox;

        public Transform BuildingPanel;
        public Transform BuildingGridCanvas;
        public Transform ZoomModePanel;

        #endregion

        public DivisionInfoUI DivisionInfoUI;

        /// <summary>
        /// Found in Start. While it is still null, ToggleZoom does nothing.
        /// </summary>
        private ZoomHandler _zoomHandler;

        #region Public events

        /// <summary>
        /// Each event starts with an empty handler, so raising it with no subscribers is a no-op
        /// and the null checks below always pass.
        /// </summary>
        public event EventHandler StartPractisingRequested = (a, b) => { };
        public event EventHandler RemoveSelectedComponentRequested = (a, b) => { };
        public event EventHandler StartAddingWheelRequested = (a, b) => { };
        public event EventHandler StartRacingRequested = (a, b) => { };

        public event EventHandler<SelectedConnectionMaterialChangedEventArgs> SelectedConnectionMaterialChanged = (a, b) => { };

        #endregion

        #region Properties
        
        /// <summary>
        /// Turns the whole panel on or off without losing the per-button flags. For example, with
        /// GoButtonIsEnabled true, setting this to false greys out Go, and setting it back to true
        /// makes Go tappable again.
        /// </summary>
        public bool FunctionalityIsEnabled
        {
            get { return _functionalityIsEnabled; }
            set
            {
                _functionalityIsEnabled = value;
                
                ZoomButton.interactable = value;
                GridButton.interactable = value;
                RemoveButton.interactable = value;
                ResetBuildButton.interactable = value;

                GoButton.interactable = value && GoButtonIsEnabled;
                PractiseButton.interactable = value && PractiseButtonIsEnabled;
                BuyMoreRacesButton.interactable = value && BuyMoreRacesButtonIsEnabled;
            }
        }

        private bool _functionalityIsEnabled = true;

        public event EventHandler ToggleGridRequested = (a, b) => { };
        public event EventHandler EnableBuildRequested = (a, b) => { };
        public event EventHandler DisableBuildRequested = (a, b) => { };
        public event EventHandler BuyMoreRacesRequested = (a, b) => { };

        /// <summary>
        /// The shared parent of the action buttons. ToggleZoom walks its children to fade them and
        /// lock them.
        /// </summary>
        public GameObject Buttons
        {
            get
            {
                return GoButton.transform.parent.gameObject;
            }
        }

        private GameObject Canvas
        {
            get
            {
                return UIAnimationController.gameObject;
            }
        }

        public bool RemovePartButtonIsVisible
        {
            set { RemoveButton.gameObject.SetActive(value); }
        }

        public bool GoButtonIsVisible
        {
            set { GoButton.gameObject.SetActive(value); }
        }

        /// <summary>
        /// Setting this stores the flag and applies it combined with FunctionalityIsEnabled, so Go
        /// only becomes tappable when both are true.
        /// </summary>
        public bool GoButtonIsEnabled
        {
            get { return _goButtonEnabled; }
            set
            {
                _goButtonEnabled = value;
                GoButton.interactable = _goButtonEnabled && _functionalityIsEnabled;
            }
        }

        public bool PractiseButtonIsEnabled
        {
            get { return _practiseButtonIsEnabled; }
            set
            {
                _practiseButtonIsEnabled = value;
                PractiseButton.interactable = _practiseButtonIsEnabled && _functionalityIsEnabled;
            }
        }

        /// <summary>
        /// Unlike the Go and Practise setters, this one applies its own flag without combining it
        /// with FunctionalityIsEnabled.
        /// </summary>
        public bool BuyMoreRacesButtonIsEnabled
        {
            get { return _buyMoreRacesButtonIsEnabled; }
            set
            {
                _buyMoreRacesButtonIsEnabled = value;
                BuyMoreRacesButton.interactable = _buyMoreRacesButtonIsEnabled;
            }
        }

        private bool _goButtonEnabled;
        private bool _practiseButtonIsEnabled;
        private bool _buyMoreRacesButtonIsEnabled;
        
        #endregion

        public void SetMoney(Money money)
        {
            MoneyText.text = money.ToString();
        }

        public void SetStarCount(int count)
        {
            StarsText.text = count.ToString();
        }

        public void SetSpringCount(int count)
        {
            SpringCounter.text = count.ToString();
        }

        public void SetMass(int mass)
        {
            // Appends the unit directly, so 350 shows as "350kg".
            MassText.text =  mass + "kg";
        }

        /// <summary>
        /// The buy button is shown only when no races remain, meaning a count of 0 or below. The
        /// counter text is written either way.
        /// </summary>
        public void SetRemainingRaceCount(int count)
        {
            BuyMoreRacesButton.gameObject.SetActive(count <= 0);
            RemainingRacesCounter.text = count.ToString();
        }

        public void OnBuyMoreRacesButtonClicked()
        {
            BuyMoreRacesRequested(this, EventArgs.Empty);
        }

        public void OnGoButtonClick()
        {
            if (StartRacingRequested != null) StartRacingRequested(this, EventArgs.Empty);
        }

        public void OnPractiseButtonClick()
        {
            if (StartPractisingRequested != null) StartPractisingRequested(this, EventArgs.Empty);
        }

        public void RemoveSelectedComponent()
        {
            if (RemoveSelectedComponentRequested != null) RemoveSelectedComponentRequested(this, EventArgs.Empty);
        }

        public void StartAddingWheel()
        {
            // Ignored while functionality is disabled, so wheel placement can't start during a
            // locked state.
            if (FunctionalityIsEnabled && StartAddingWheelRequested != null) StartAddingWheelRequested(this, EventArgs.Empty);
        }

        public void ToggleGrid()
        {
            // The grid image on the build area follows the toggle's current state before listeners
            // are told about the change.
            BuildArea.GetComponent<Image>().enabled = GridButton.isOn;
            if (ToggleGridRequested != null) ToggleGridRequested(this, EventArgs.Empty);
        }

        public void ShowZeroRacesHelpText(bool show)
        {
            ZeroRacesHelpText.gameObject.SetActive(show);
        }

        public void UpdateRemainingTime(TimeSpan remainingTime)
        {
            // TextMeshPro renders <br> as a line break. The same remaining time is also forwarded
            // to the division panel.
            ZeroRacesHelpText.text = $"AFTER THE SHARE ({Utils.FormatRemainingTime(remainingTime)})<br>YOU ALWAYS GET 20 RACES";
            DivisionInfoUI.UpdateRemainingShareTime(remainingTime);
        }
        
        /// <summary>
        /// Entering zoom mode fades every sibling of the zoom panel and every action button to half
        /// alpha, locks the buttons and disables building. Leaving it restores full alpha and each
        /// button's own flag, then re-enables building.
        /// </summary>
        public void ToggleZoom()
        {
            if (_zoomHandler != null)
            {
                _zoomHandler.enabled = ZoomButton.isOn;
                
                ZoomModePanel.gameObject.SetActive(ZoomButton.isOn);

                Utils.IterateChildren(ZoomModePanel.parent.gameObject, delegate (GameObject go) {
                    if (!go.Equals(ZoomModePanel.gameObject))
                    {
                        Image image = go.GetComponent<Image>();
                        if (image != null)
                        {
                            // Images are faded to white with the target alpha, so any tint they
                            // had is replaced. Text keeps its RGB and only changes alpha.
                            StartCoroutine(FadeColor(image, new Color(1, 1, 1, ZoomButton.isOn ? 0.5f : 1)));
                        }
                        TextMeshProUGUI text = go.GetComponent<TextMeshProUGUI>();
                        if (text != null)
                        {
                            StartCoroutine(FadeColor(text, new Color(text.color.r, text.color.g, text.color.b, ZoomButton.isOn ? 0.5f : 1)));
                        }
                    }
                }, true);
                Utils.IterateChildren(Buttons, delegate (GameObject go) {
                    Button button = go.GetComponent<Button>();
                    if (button != null)
                    {
                        // Go, BuyMoreRaces and Practise keep their own enable flag when zoom mode
                        // ends. Every other button simply becomes tappable again.
                        if (button == GoButton)
                        {
                            button.interactable = !ZoomButton.isOn && GoButtonIsEnabled;
                        } 
                        else if (button == BuyMoreRacesButton)
                        {
                            button.interactable = !ZoomButton.isOn && BuyMoreRacesButtonIsEnabled;
                        }
                        else if (button == PractiseButton)
                        {
                            button.interactable = !ZoomButton.isOn && PractiseButtonIsEnabled;
                        }
                        else
                        {
                            button.interactable = !ZoomButton.isOn;
                        }
                    }
                    Image image = go.GetComponent<Image>();
                    if (image != null)
                    {
                        StartCoroutine(FadeColor(image, new Color(1, 1, 1, ZoomButton.isOn ? 0.5f : 1)));
                    }
                    TextMeshProUGUI text = go.GetComponent<TextMeshProUGUI>();
                    if (text != null)
                    {
                        StartCoroutine(FadeColor(text, new Color(text.color.r, text.color.g, text.color.b, ZoomButton.isOn ? 0.5f : 1)));
                    }
                }, true);
                RemoveButton.interactable = GridButton.interactable = !ZoomButton.isOn;
                // The zero-races help text stays hidden while zoom mode is on. It also stays
                // hidden while the camera's target field of view is below its maximum.
                ZeroRacesHelpText.enabled = !ZoomButton.isOn && _zoomHandler.IsNotZoomed;

                if (ZoomButton.isOn)
                {
                    if (DisableBuildRequested != null) DisableBuildRequested(this, EventArgs.Empty);
                }
                else
                {
                    if (EnableBuildRequested != null) EnableBuildRequested(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Called with an enum name as a string. Enum.Parse ignores case here and throws
        /// ArgumentException for a name that isn't a ConnectionMaterial member.
        /// </summary>
        public void ChangeConnectionMaterial(string newMaterial)
        {
            if (_functionalityIsEnabled)
            {
                ConnectionMaterial material = (ConnectionMaterial)Enum.Parse(typeof(ConnectionMaterial), newMaterial, true);

                if (SelectedConnectionMaterialChanged != null)
                {
                    SelectedConnectionMaterialChanged(this, new SelectedConnectionMaterialChangedEventArgs(material));

                    // The animator receives the enum's numeric value to highlight the selected
                    // bar. This and the tap sound run only after listeners have been notified.
                    UIAnimationController.SetInteger("barSelection", (int)material);
                    AudioSource.PlayOneShot(ButtonTapAudioClip);
                }
            }
        }

        public void SetWheelCount(int count)
        {
            WheelCounter.text = count.ToString();
        }
        
        /// <summary>
        /// Fades an Image or TextMeshProUGUI from its current colour to the target over 0.1 s with
        /// ease-in-out. Any other target, or null, ends at once without changes.
        /// </summary>
        private IEnumerator FadeColor(object target, Color color)
        {
            const float fadeDuration = .1f;

            if (target != null)
            {
                if (target is Image)
                {
                    Color origCol = (target as Image).color;
                    yield return Utils.Anim(fadeDuration, delegate (float ratio) {
                        (target as Image).color = Color.Lerp(origCol, color, Utils.EaseInOut(ratio));
                    }, null);
                }
                else if (target is TextMeshProUGUI)
                {
                    Color origCol = (target as TextMeshProUGUI).color;
                    yield return Utils.Anim(fadeDuration, delegate (float ratio) {
                        (target as TextMeshProUGUI).color = Color.Lerp(origCol, color, Utils.EaseInOut(ratio));
                    }, null);
                }
            }
        }

        private bool _roverShopVisited;
        /// <summary>
        /// Has three states: null means ShowUpgradeNote has not run, false means the plain note was
        /// requested, and true means the menu variant has been shown.
        /// </summary>
        private bool? _upgradeNoteShowed;

        public void RoverShopVisited()
        {
            _roverShopVisited = true;
        }

        /// <summary>
        /// Acts only while the flag is false, so the menu note appears at most once and only after
        /// ShowUpgradeNote has run.
        /// </summary>
        public void ShowMenuUpgradeNote()
        {
            if (_upgradeNoteShowed != null)
            {
                if (!_upgradeNoteShowed.Value)
                {
                    _upgradeNoteShowed = true;
                    StartCoroutine(UpgradeNoteShower(true));
                }
            }
        }

        /// <summary>
        /// Skipped after RoverShopVisited. Otherwise it marks the plain variant and shows it.
        /// </summary>
        public void ShowUpgradeNote()
        {
            if (!_roverShopVisited)
            {
                _upgradeNoteShowed = false;
                StartCoroutine(UpgradeNoteShower(_upgradeNoteShowed.Value));
                
            }
        }

        public void HideUpgradeNote()
        {
            StartCoroutine(UpgradeNoteHider());
        }

        public void ShowPassedQualificationNote()
        {
            StartCoroutine(PassedQualificationNoteShower());
        }

        public void ShowChangedToOfflineNote()
        {
            ShowMessageWithOkButtonWithDisabledBuild(TelteZo.UI.Common.ConnectionFailedMessages.ConnectionFailedFirstTimeMessage);
        }

        public void ShowRemainingRacesLowWarning()
        {
            ShowMessageWithOkButtonWithDisabledBuild(("You only have 5 races left before the next share. " +
                "Make sure to practice well before racing."));
        }

        /// <summary>
        /// Waits until the canvas is active and the panel is closed. It then shows child 3 for the
        /// menu variant or child 2 otherwise, activates child 1 for the menu variant or child 0
        /// otherwise, and scales the note up over 0.5 s.
        /// </summary>
        private IEnumerator UpgradeNoteShower(bool menu)
        {
            yield return new WaitUntil(() => Canvas.activeSelf && !UpgradePartsPanel.activeSelf);
            Transform upgradePartsNote = UpgradePartsPanel.transform.GetChild(menu ? 3 : 2);
            UpgradePartsPanel.transform.GetChild(0).gameObject.SetActive(!menu);
            UpgradePartsPanel.transform.GetChild(1).gameObject.SetActive(menu);
            UpgradePartsPanel.SetActive(true);

            StartCoroutine(Utils.Anim(0.5f, delegate (float ratio)
            {
                upgradePartsNote.localScale = Vector3.one * Utils.EaseInOut(ratio);
            }, delegate ()
            {
                // The panel only becomes a raycast target once the grow animation has finished.
                UpgradePartsPanel.GetComponent<Image>().raycastTarget = true;
            }));
        }

        /// <summary>
        /// Picks the same child as the shower from _upgradeNoteShowed. The note stops catching
        /// raycasts during the 0.4 s shrink, and its raycast flag is restored before the panel is
        /// deactivated.
        /// </summary>
        private IEnumerator UpgradeNoteHider()
        {
            bool menu = _upgradeNoteShowed != null && _upgradeNoteShowed.Value;
            Transform upgradePartsNote = UpgradePartsPanel.transform.GetChild(menu ? 3 : 2);
            upgradePartsNote.GetComponent<Image>().raycastTarget = false;
            yield return Utils.Anim (0.4f, delegate (float ratio)
            {
                upgradePartsNote.localScale = Vector3.one * Utils.EaseInOut(1 - ratio);
            }, null);
            UpgradePartsPanel.GetComponent<Image>().raycastTarget = false;
            upgradePartsNote.GetComponent<Image>().raycastTarget = true;
            UpgradePartsPanel.SetActive(false);
        }

        private IEnumerator PassedQualificationNoteShower()
        {
            yield return new WaitUntil(() => Canvas.activeSelf);
            
            ShowMessageWithOkButtonWithDisabledBuild("Congratulations, you passed the qualification! Start competing by pressing \"GO\".");
        }

        /// <summary>
        /// Building is disabled before the box opens and re-enabled only from the OK callback, so
        /// the two calls stay paired.
        /// </summary>
        private void ShowMessageWithOkButtonWithDisabledBuild(string message)
        {
            DisableBuildRequested(this, EventArgs.Empty);
            MessageBox.ShowMessageWithOkButton(message, delegate()
            {
                EnableBuildRequested(this, EventArgs.Empty);
            });
        }

        /// <summary>
        /// Both answers reset the message box's default buttons and re-enable building. Only the
        /// accept answer also opens an external page through Application.OpenURL.
        /// </summary>
        public void ShowRateMessageBox()
        {
            DisableBuildRequested(this, EventArgs.Empty);
            MessageBox.ShowRateMessageBox("Thank you for playing Rover Builder GO!<br>Would you like to rate us?",
                delegate ()
                {
                    Application.OpenURL("market://details?id=com.example.TelteZo");
                    MessageBox.ResetDefaultButtons();
                    EnableBuildRequested(this, EventArgs.Empty);
                },
                delegate ()
                {
                    MessageBox.ResetDefaultButtons();
                    EnableBuildRequested(this, EventArgs.Empty);
                });
        }

        public void DisableBuild()
        {
            if (DisableBuildRequested != null) DisableBuildRequested(this, EventArgs.Empty);
        }

        public void EnableBuild()
        {
            if (EnableBuildRequested != null) EnableBuildRequested(this, EventArgs.Empty);
        }

        /// <summary>
        /// Moves the building panel under the grid canvas while keeping its world position. It then
        /// looks up the scene's ZoomHandler, which ToggleZoom depends on.
        /// </summary>
        void Start()
        {
            BuildingPanel.SetParent(BuildingGridCanvas, true);
            _zoomHandler = FindObjectOfType<ZoomHandler>();
        }
    }
}
