/*
 * Shows one modal message with an OK button and an optional cancel button, and stores an action
 * for each. Every Show method first goes through ShowMessageBox, which sets the text, activates
 * the box and hides the badge. The Show method then adjusts the buttons and the badge. Clicks are
 * wired once in Awake and hide the box before the stored action runs. The rate variant swaps in
 * rate-specific button sprites, keeping the first originals so that ResetDefaultButtons can
 * restore them.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace TelteZo.UI.Common
{
    public class MessageBox : MonoBehaviour
    {
        public TextMeshProUGUI Text;

        public Image AdvanceBadgeImage;
        public Button OkButton;
        public Button CancelButton;

        private Sprite _okButtonSprite;
        private Sprite _cancelButtonSprite;

        private Action _okButtonAction;
        private Action _cancelButtonAction;

        public void ShowRateMessageBox(string message, Action rateAction, Action cancelAction)
        {
            ShowMessageBox(message);
            CancelButton.gameObject.SetActive(true);
            SetAdvanceBadgeActive(true);

            AdvanceBadgeImage.enabled = false;
            // The badge's own image is disabled while the badge object and all its descendants are
            // activated, recursively.
            Utils.IterateChildren(AdvanceBadgeImage.gameObject, delegate(GameObject star) { star.SetActive(true); }, true);   

            // The sprite is cached only once, so a second rate box does not overwrite the original
            // with the rate sprite.
            if (_okButtonSprite == null)
            {
                _okButtonSprite = OkButton.GetComponent<Image>().sprite;
            }
            OkButton.GetComponent<Image>().sprite = Resources.Load<Sprite>("Prefabs/Rate/rate_button");

            if (_cancelButtonSprite == null)
            {
                _cancelButtonSprite = CancelButton.GetComponent<Image>().sprite;
            }
            CancelButton.GetComponent<Image>().sprite = Resources.Load<Sprite>("Prefabs/Rate/no_button");

            _okButtonAction = rateAction;
            _cancelButtonAction = cancelAction;
        }

        public void ResetDefaultButtons()
        {
            if (_okButtonSprite != null)
            {
                OkButton.GetComponent<Image>().sprite = _okButtonSprite;
            }
            if (_cancelButtonSprite != null)
            {
                CancelButton.GetComponent<Image>().sprite = _cancelButtonSprite;
            }
        }

        public void ShowConfirmationMessageWithOkCancelButtons(string message, Action okAction, Action cancelAction = null)
        {
            ShowMessageBox(message);
            CancelButton.gameObject.SetActive(true);
            _okButtonAction = okAction;
            // A null cancelAction still clears any action left by an earlier box.
            _cancelButtonAction = cancelAction;
        }

        public void ShowMessageWithOkButtonAndBadge(string message, Action action = null)
        {
            ShowMessageWithOkButton(message, action);
            SetAdvanceBadgeActive(true);
        }

        public void ShowMessageWithOkButton(string message, Action action = null)
        {
            ShowMessageBox(message);
            CancelButton.gameObject.SetActive(false);
            // Only the OK action is replaced; a cancel action from an earlier box stays stored
            // while the cancel button is hidden.
            _okButtonAction = action;
        }

        private void ShowMessageBox(string message)
        {
            Text.text = message;
            gameObject.SetActive(true);
            SetAdvanceBadgeActive(false);
        }

        private void HideMessageBox()
        {
            gameObject.SetActive(false);
        }

        private void SetAdvanceBadgeActive(bool value)
        {
            AdvanceBadgeImage.gameObject.SetActive(value);
        }

        protected void Awake()
        {
            OkButton.onClick.AddListener(() =>
            {
                // Hiding first lets the action open another message box without this hide undoing
                // it.
                HideMessageBox();
                if (_okButtonAction != null)
                {
                    _okButtonAction();
                }
            });
            CancelButton.onClick.AddListener(() =>
            {
                HideMessageBox();
                if (_cancelButtonAction != null)
                {
                    _cancelButtonAction();
                }
            });
        }

    }
}
