/*
 * Drives the main menu's division picker. SetStartupData stores the player and the division list,
 * selects the player's current division and animates the menu in. The SelectedDivision setter then
 * refreshes the name, map line, buttons, guide text and one navigation dot per division. Dot
 * clicks and NextPlanet only queue target indices on PlanetHandler; the selection itself is
 * assigned through the setter. Awake wires the buttons to the DivisionSelected,
 * UnlockPractiseModeRequested, DropToLowerDivisionRequested and ShowStarShopRequested events, and
 * a loading spinner looked up by name covers the waits in between.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TelteZo.App.MainMenu.UI;
using TelteZo.CoreObjects.Divisioning;
using TelteZo.CoreObjects.Players;
using TelteZo.UI.Common;
using TelteZo.UI.Common.BaseTypes;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace TelteZo.UI.MainMenu {
    public class MainMenuUI : UIWithVoluntaryAdsBase, IMainMenuUI {

        #region Fields

        public MessageBox MessageBox;
        public TextMeshProUGUI PlanetNameText;
        public TextMeshProUGUI UnlockPractisePriceText;
        public GameObject NextDivisionGuideText;
        public Transform PlanetDotsTransform;
        public Transform DivisionPanelTransform;
        public Image MapLineImage;

        public Button BuyStarsButton;
        public Button LeftArrowButton;
        public Button RightArrowButton;
        public Button GoButton;
        public Button UnlockPractiseButton;
        public Button DropToDivisionButton;
        public Button SettingsButton;
        public Button InfoButton;

        public SpriteRenderer Glow;

        public AudioSource MenuAudioSource;
        public AudioSource MenuMusic;

        public PlanetHandler PlanetHandler;
        private IList<Division> _divisions;
        private Division _selectedDivision;
        private Player _player;
        /// <summary>
        /// Set when the player confirms a drop, so the next ShowDivisionChangedUIIfRequired call
        /// skips its message; that call clears it again.
        /// </summary>
        private bool _doNotShowDivisionChangedMessageAtNextTime;

        /// <summary>
        /// Each event starts with an empty delegate, so raising it needs no subscribed handler.
        /// </summary>
        public event EventHandler<DivisionEventArgs> DivisionSelected = delegate { };
        public event EventHandler<DivisionEventArgs> UnlockPractiseModeRequested = delegate { };
        public event EventHandler<DivisionEventArgs> DropToLowerDivisionRequested = delegate { };

        public GameObject PlanetControls;
        #endregion Fields

        #region Properties
        public IList<Division> Divisions {
            get {
                return _divisions;
            }
        }

        public event EventHandler ShowStarShopRequested;

        private bool _firstEnable = true;

        /// <summary>
        /// True while the division panel's x scale is exactly 0, the scale that InitMenu's
        /// animation grows; the setter scales newly created dots in only in that case.
        /// </summary>
        private bool IsFirstTime {
            get { return DivisionPanelTransform.localScale.x == 0; }
        }

        public Division SelectedDivision {
            get { return _selectedDivision; }

            set {
                // A null value, as from an empty division list in SetStartupData, is ignored and
                // leaves the previous selection and UI unchanged.
                if (value == null) return;

                _selectedDivision = value;

                PlanetNameText.text = _selectedDivision.Name;
                // The sprite name is built from the division Id, e.g. Id 3 gives "Map_3", so it is
                // never empty and LoadMapLineImage always takes its loading branch.
                string image = "Map_" + _selectedDivision.Id;
                LoadMapLineImage(image);

                // The percentage display is shown only when online and only for the division the
                // player is actually in.
                PercentageGameObjectActive = this.Online && IsCurrentDivisionOfPlayer(_selectedDivision);

                ChooseBetweenGoAndUnlockButton();
                SetVisibilityOfDropToDivisionButton();
                SetVisibilityOfNextDivisionGuideText();

                // All dots are destroyed and rebuilt on every selection change, one per division
                // in list order, so a dot's position matches the index NextPlanet uses.
                for (int i = PlanetDotsTransform.childCount - 1; i >= 0; i--) {
                    UnityEngine.Object.Destroy(PlanetDotsTransform.GetChild(i).gameObject);
                }

                foreach (var division in _divisions) {
                    // The player's current division gets the ActiveDot prefab and every other
                    // division gets PassiveDot.
                    GameObject dot = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/" + (IsCurrentDivisionOfPlayer(division) ? "ActiveDot" : "PassiveDot")), PlanetDotsTransform);

                    // The selected division's dot has its Image enabled here to mark it.
                    if (division.Equals(SelectedDivision)) {
                        dot.GetComponent<Image>().enabled = true;
                    }
                    // The foreach variable is captured fresh per iteration, so each dot targets
                    // its own division; its index is looked up at click time.
                    dot.GetComponent<Button>().onClick.AddListener(() => {
                        this.ShowPlanet(_divisions.IndexOf(division));
                    });

                    if (IsFirstTime)
                        ScaleDot(dot.transform);
                }
            }
        }

        private void SetVisibilityOfDropToDivisionButton() {
            // A drop is offered only for divisions whose Id is lower than the player's current
            // division Id.
            bool visibility = SelectedDivision.Id < _player.Division.Id;
            DropToDivisionButton.gameObject.SetActive(visibility);
        }

        private void SetVisibilityOfNextDivisionGuideText(bool anim = true) {
            if (this.SelectedDivision == null) {
                return;
            }

            // The guide shows only for the division directly above the player's, e.g. player on Id
            // 3 and selection Id 4.
            bool visibility = this.SelectedDivision.Id == _player.Division.Id + 1;
            if (visibility) {
                NextDivisionGuideText.SetActive(true);
                if (anim) {
                    Utils.FadeInColorAlpha(this, NextDivisionGuideText.GetComponent<TextMeshProUGUI>(), 0.5f);
                }
                else {
                    NextDivisionGuideText.GetComponent<TextMeshProUGUI>().color = Color.white;
                }
            }
            else {
                // The object is deactivated only after the same delay value passed to the
                // fade-out: 0.2 with animation and 0.01 without.
                float delay = anim ? 0.2f : 0.01f;
                Utils.FadeOutColorAlpha(this, NextDivisionGuideText.GetComponent<TextMeshProUGUI>(), delay);
                Utils.DelayedAction(this, delay, () => NextDivisionGuideText.SetActive(false));
            }
        }

        #endregion Properties

        #region Public methods

        public void NextPlanet(int dir = 1) {
            // Count is added before the modulo so negative steps wrap: with 5 divisions, index 0
            // and dir -1 give (0 - 1 + 5) % 5 = 4. ShowPlanet's steps never exceed Count - 1 in
            // either direction. An empty list would divide by zero, hence the Count check in
            // SetStartupData.
            int newIndex = (_divisions.IndexOf(SelectedDivision) + dir + _divisions.Count) % _divisions.Count;

            // The index is only queued, not selected, and an index that is already pending is not
            // queued twice.
            if (!PlanetHandler.IncomingPlanets.Contains(newIndex))
                PlanetHandler.IncomingPlanets.Enqueue(newIndex);

            // Although the index wraps, the arrow at each end of the list is disabled, so arrow
            // input stops at the first and last division.
            RightArrowButton.interactable = newIndex != _divisions.Count - 1;
            LeftArrowButton.interactable = newIndex != 0;
        }

        public void SetStartupDataWhenOfflineWithNote(IList<Division> divisions, Player player) {
            this.SetStartupDataWhenOfflineWithoutNote(divisions, player);
            // The connection-failed note is shown only after the offline setup has finished.
            this.MessageBox.ShowMessageWithOkButton(ConnectionFailedMessages.ConnectionFailedFirstTimeMessage);
        }

        public void SetStartupDataWhenOfflineWithoutNote(IList<Division> divisions, Player player) {
            SetStartupData(divisions, player);
            SetDivisionCardOfflineMode();
            // Offline, the drop button keeps its visibility but cannot be pressed.
            DropToDivisionButton.interactable = false;
        }

        public void SetStartupDataWhenOnline(IList<Division> divisions, Player player, DivisionChangingStatus divisionChangingStatus) {
            SetStartupData(divisions, player);
            SetDivisionCardOnlineMode(player);
            DropToDivisionButton.interactable = true;
            // Runs last, after SetStartupData has stored the player, because the messages read the
            // player's current division name.
            ShowDivisionChangedUIIfRequired(divisionChangingStatus);
        }

        public void UpdateRemainingTime(TimeSpan remainingTime) {
            RemainingTimeText.text = Utils.FormatRemainingTime(remainingTime);
        }

        #endregion Public methods

        #region Private methods

        private void ChooseBetweenGoAndUnlockButton() {
            // Go is offered for the player's own division or for one whose practise mode is
            // already unlocked; any other division shows the unlock button with its practise
            // price.
            if (IsCurrentDivisionOfPlayer(SelectedDivision) || _player.PractiseDivisions.Contains(SelectedDivision)) {
                GoButton.gameObject.SetActive(true);
                UnlockPractiseButton.gameObject.SetActive(false);
            }
            else {
                GoButton.gameObject.SetActive(false);
                UnlockPractiseButton.gameObject.SetActive(true);
                UnlockPractisePriceText.text = SelectedDivision.PractiseModePrice.ToString();
            }
        }

        private void ScaleDot(Transform dot) {
            StartCoroutine(Utils.Anim(0.5f, ratio => {
                if (dot != null)
                    dot.localScale = Vector3.one * Utils.EaseInOut(ratio);
            }));
        }

        /// <summary>
        /// Grows the Go button and the division panel together over duration, using the same eased
        /// ratio, then shows the planet controls and fades in the glow, the star count and its
        /// icon.
        /// </summary>
        private void InitMenu(float duration) {
            StartCoroutine(Utils.Anim(duration, ratio => {
                GoButton.transform.localScale = Vector3.one * Utils.EaseInOut(ratio);
                DivisionPanelTransform.localScale = Vector3.one * Utils.EaseInOut(ratio);
            }));

            PlanetControls.SetActive(true);
            BuyStarsButton.gameObject.SetActive(true);

            // The star shop button fades in only when its alpha is exactly 0, so an already
            // visible button is not faded again.
            if (BuyStarsButton.GetComponent<Image>().color.a == 0)
                Utils.FadeInColorAlpha(this, BuyStarsButton.GetComponent<Image>(), 0.5f);

            Utils.FadeInColorAlpha(this, Glow, duration, 0.7f);
            Utils.FadeInColorAlpha(this, StarCountText.transform.GetChild(1).GetComponent<Image>(), duration);
            Utils.FadeInColorAlpha(this, StarCountText, duration);
        }

        private void ShowPlanet(int index) {
            // Turns an absolute dot index into a relative step for NextPlanet: current 1 and index
            // 4 give a step of 3. The same index queues nothing.
            int current = _divisions.IndexOf(SelectedDivision);
            if (current != index) {
                NextPlanet(index - current);
            }
        }

        private void LoadMapLineImage(string image) {
            // A null or empty name hides the map line instead of loading a sprite.
            if (image == null || image.Equals("")) {
                MapLineImage.enabled = false;
                return;
            }

            MapLineImage.sprite = Resources.Load<Sprite>("Images/Maps/" + image);
            MapLineImage.enabled = true;

            // The fillAmount is eased from 0 to 1, so the line draws in again each time a division
            // is selected.
            StartCoroutine(Utils.Anim(1, ratio => {
                MapLineImage.fillAmount = Mathf.Lerp(0f, 1f, Utils.EaseInOut(ratio));
            }));
        }

        private bool IsCurrentDivisionOfPlayer(Division division) {
            // Divisions are matched by Id alone.
            return division.Id == _player.Division.Id;
        }

        private void ShowLoadingSpinner() {
            // Reuses a spinner already in the scene, so repeated calls do not stack copies.
            var spinner = GameObject.Find("SpinnerCanvas");
            if (spinner == null) {
                spinner = Instantiate(Resources.Load("Prefabs/SpinnerCanvas")) as GameObject;
            }

            // Renaming removes Unity's "(Clone)" suffix, so later Find calls by this name, as in
            // HideLoadingSpinner, locate it.
            spinner.name = "SpinnerCanvas";
        }

        private void HideLoadingSpinner() {
            // Destroys only the first object found with that name.
            Destroy(GameObject.Find("SpinnerCanvas"));
        }

        private void GoToBuildingScene() {
            // Raises DivisionSelected, then locks the Go, star shop and info buttons with
            // transitions turned off, so they keep their look while the request is handled.
            if (DivisionSelected != null) {
                GoButton.transition = Selectable.Transition.None;
                GoButton.interactable = false;
                // Plays the click sound on the first PreserveBetweenScenesAudioSource found in the
                // scene.
                FindObjectOfType<PreserveBetweenScenesAudioSource>().GetComponent<AudioSource>().Play();
                DivisionSelected(this, new DivisionEventArgs(_selectedDivision));
                ShowLoadingSpinner();
                BuyStarsButton.transition = Selectable.Transition.None;
                BuyStarsButton.interactable = false;
                InfoButton.transition = Selectable.Transition.None;
                InfoButton.interactable = false;
            }
        }

        protected override void OnEnable() {
            // The spinner is shown only on the first enable; SetStartupData hides it once data
            // arrives.
            if (_firstEnable) {
                ShowLoadingSpinner();
            }

            _firstEnable = false;
            base.OnEnable();
            // Re-enabling sets the guide text and a fully drawn map line at once, without
            // replaying their animations.
            SetVisibilityOfNextDivisionGuideText(anim: false);

            if (MapLineImage != null) MapLineImage.fillAmount = 1;

            // The settings and info buttons fade in only while they are not fully opaque.
            if (SettingsButton.GetComponent<Image>().color.a < 1)
                Utils.FadeInColorAlpha(this, SettingsButton.GetComponent<Image>(), 0.5f);
            if (InfoButton.GetComponent<Image>().color.a < 1)
                Utils.FadeInColorAlpha(this, InfoButton.GetComponent<Image>(), 0.5f);
        }

        private void Awake() {
            BuyStarsButton.onClick.AddListener(() => {
                if (ShowStarShopRequested != null) {
                    ShowStarShopRequested(this, EventArgs.Empty);
                }
            });

            GoButton.onClick.AddListener(GoToBuildingScene);

            UnlockPractiseButton.onClick.AddListener(() => {
                if (UnlockPractiseModeRequested != null) {
                    UnlockPractiseModeRequested(this, new DivisionEventArgs(_selectedDivision));
                    // The buttons are re-evaluated right after the request is raised, so Go
                    // replaces the unlock button if a handler has already added the division to
                    // the player's practise divisions.
                    ChooseBetweenGoAndUnlockButton();
                }
            });

            DropToDivisionButton.onClick.AddListener(() => {
                MessageBox.ShowConfirmationMessageWithOkCancelButtons("Are you sure you want to drop to this division?", () => {
                    // Suppresses the next division-changed message, since the player asked for
                    // this drop.
                    _doNotShowDivisionChangedMessageAtNextTime = true;
                    ShowLoadingSpinner();
                    DropToLowerDivisionRequested(this, new DivisionEventArgs(SelectedDivision));
                });
            });

            // A stored Music value of 0, as written by MenuSettingsUI.ToggleMusic, stops the menu
            // music; a missing key leaves it untouched.
            if (PlayerPrefs.HasKey("Music") && PlayerPrefs.GetInt("Music") == 0) {
                MenuMusic.Stop();
            }
        }
        #endregion Private methods

        private void SetStartupData(IList<Division> divisions, Player player) {
            // Hides the spinner shown on the first enable.
            HideLoadingSpinner();
            // _player and _divisions are stored before SelectedDivision is assigned, because its
            // setter reads both.
            _player = player;
            _divisions = divisions;

            SetStarCountDirectly(player.Stars);

            // Selects the player's current division, or the first division if none matches; an
            // empty list yields null, which the setter ignores.
            SelectedDivision = _divisions.FirstOrDefault(IsCurrentDivisionOfPlayer) ?? _divisions.FirstOrDefault();
            InitMenu(0.5f);
            // A step of 0 queues the current index so the planet view and arrow states match the
            // selection; with no division there is no planet to show.
            if (_divisions.Count > 0) NextPlanet(dir: 0);

            RemainingTimeText.enabled = true;
        }

        private void ShowDivisionChangedUIIfRequired(DivisionChangingStatus divisionChangingStatus) {
            // A message appears only for a real change, and not when the player's own drop request
            // has set the suppression flag.
            if (divisionChangingStatus != DivisionChangingStatus.Unchanged && !_doNotShowDivisionChangedMessageAtNextTime) {
                if (divisionChangingStatus == DivisionChangingStatus.Advanced) {
                    this.MessageBox.ShowMessageWithOkButtonAndBadge(String.Format("Congratulations, you have advanced to the division \"{0}\"!", this._player.Division.Name));
                }
                else if (divisionChangingStatus == DivisionChangingStatus.Dropped) {
                    this.MessageBox.ShowMessageWithOkButton(String.Format("Ouch! You dropped to the division \"{0}\"", this._player.Division.Name));
                }
            }

            // Cleared on every call, so a suppression covers only one startup.
            _doNotShowDivisionChangedMessageAtNextTime = false;
        }
    }
}
