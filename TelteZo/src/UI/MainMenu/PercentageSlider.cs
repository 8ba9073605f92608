/*
 * Moves a percentage marker along a result bar and shows the value it currently sits at. Awake
 * measures the bar and finds the text and arrow children. Each Update eases the marker toward
 * Percentage, reads the value back from the marker's actual position, and colours the arrow for
 * the drop zone, the advance zone or neither. Without a player result, the marker is pulled to the
 * middle and the text and arrow turn half transparent.
 */
using TelteZo.UI.Common;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace TelteZo.UI.MainMenu {

    public class PercentageSlider : MonoBehaviour {
        public Color AdvanceColor = new Color(123.0f / 255, 198.0f / 255, 57.0f / 255);
        public Color DropColor = new Color(252.0f / 255, 104.0f / 255, 58.0f / 255);

        [Range(0, 1)]
        public float Percentage;
        public Transform ResultBarTransform;
        public bool Initialized = false;

        private bool _playerHasResult = false;
        protected float origX;
        protected float resultBarSize;
        protected Image arrowImage;
        private int _qualifyingLimit = 5;
        private string _oldValueText = string.Empty;
        private Color _oldArrowColor = Color.black;
        private TextMeshProUGUI _percentageText, _youText;

        public bool PlayerHasResult {
            get {
                return _playerHasResult;
            }

            set {
                _playerHasResult = value;

                if (_percentageText != null) {
                    _percentageText.color = new Color(_percentageText.color.r, _percentageText.color.g, _percentageText.color.b, _playerHasResult ? 1 : 0.5f);
                }

                if (_youText != null) {
                    var col = _youText.color;
                    col.a = _playerHasResult ? 1 : 0.5f;
                    _youText.color = col;
                }
            }
        }

        protected void Awake() {
            _percentageText = transform.GetComponent<TextMeshProUGUI>();
            origX = transform.localPosition.x;
            var offset = transform.GetComponent<RectTransform>().anchoredPosition.x;
            // The usable bar length is the bar width minus the marker's anchored offset at both
            // ends: a width of 400 and an offset of 20 give 360.
            resultBarSize = ResultBarTransform.GetComponent<RectTransform>().sizeDelta.x - 2 * offset;
            arrowImage = transform.Find("Arrow").GetComponent<Image>();
            _youText = transform.Find("YouText") != null ? transform.Find("YouText").GetComponent<TextMeshProUGUI>() : null;
            // Set after the texts are found, so the setter applies full alpha to them.
            PlayerHasResult = true;
            Initialized = true;
        }

        private Vector3 GetTargetPosition() {
            // Maps Percentage 0..1 to origX..origX + resultBarSize; 0.5 on a 360 bar lands 180 to
            // the right of origX.
            float posX = resultBarSize * Percentage + origX;
            return new Vector3(posX, transform.localPosition.y, transform.localPosition.z);
        }

        protected virtual float GetPercentageValue() {
            return (transform.localPosition.x - origX) / resultBarSize;
        }

        protected virtual Vector3 GetPosition() {
            // Moves 4 × deltaTime of the remaining distance each frame, about 7% at 60 frames per
            // second, so the marker slows as it nears the target.
            return Vector3.Lerp(transform.localPosition, GetTargetPosition(), 4 * Time.deltaTime);
        }

        private void Update() {
            transform.localPosition = GetPosition();

            // The value comes from the marker's current position rather than from Percentage, so
            // the shown number counts toward the target as the marker moves.
            float value = GetPercentageValue();
            string valueText = (PlayerHasResult) ? Utils.FormatPercentage(value) : "no result";
            Color arrowColor = Color.white;
            // With a limit of 5, 0.054 rounds to 5 and takes the drop colour, while 0.056 rounds
            // to 6 and stays white; at the top, 0.96 floors to 96, which is at least 95, and takes
            // the advance colour.
            if (Mathf.RoundToInt(value * 100f) <= _qualifyingLimit) {
                arrowColor = DropColor;
            }
            else if (Mathf.FloorToInt(value * 100f) >= 100 - _qualifyingLimit) {
                arrowColor = AdvanceColor;
            }

            if (!PlayerHasResult) {
                arrowColor.a = 0.5f;
            }

            // The colour and the text are written only when they differ from the previous frame.
            if (arrowColor != _oldArrowColor) {
                arrowImage.color = arrowColor;
            }

            _oldArrowColor = arrowColor;

            if (!valueText.Equals(_oldValueText)) {
                if (_percentageText != null) {
                    _percentageText.text = valueText;
                }
            }

            _oldValueText = valueText;

            if (!PlayerHasResult) {
                // Without a result, the marker is held at the middle and the half alpha is
                // reapplied every frame.
                Percentage = 0.5f;

                if (_percentageText != null) {
                    _percentageText.color = new Color(_percentageText.color.r, _percentageText.color.g, _percentageText.color.b, _playerHasResult ? 1 : 0.5f);
                }

                if (_youText != null) {
                    var col = _youText.color;
                    col.a = _playerHasResult ? 1 : 0.5f;
                    _youText.color = col;
                }
            }
        }
    }
}
