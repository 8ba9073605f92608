/*
 * Shows one gallery slot and turns its button clicks into events. The add button raises
 * SaveCurrentRoverRequested directly. Remove and select first ask for confirmation through the
 * injected MessageBox, then raise DeleteRequested or SelectRoverRequested only when confirmed.
 * Setting an image also reveals the remove button.
 */
namespace TelteZo.UI.Game.RoverGallery
{
	using System;
	using App.Game.Gallery.UI;
	using Common;
	using UnityEngine;
	using UnityEngine.UI;

	public class RoverGalleryItemUI : MonoBehaviour, IRoverGalleryItemUI
	{
		/// <summary>
		/// Empty delegates let the events be raised with no subscriber attached.
		/// </summary>
		public event EventHandler SaveCurrentRoverRequested = delegate {};
		public event EventHandler DeleteRequested = delegate {};
		public event EventHandler SelectRoverRequested = delegate {};

		public MessageBox MessageBox { get; set; }
		public AudioSource AudioSource { get; set; }
		public Button AddButton;
		public Button RemoveButton;
		public Button SelectRoverButton;
		public Image RoverImage;

		public void SetRoverImage(Texture2D imageAsTexture)
		{
			// The sprite spans the whole texture with a centred pivot.
			var rect = new Rect(0f, 0f, imageAsTexture.width, imageAsTexture.height);
			var pivot = new Vector2(0.5f, 0.5f);
			var sprite = Sprite.Create(imageAsTexture, rect, pivot);
			SetRoverImage(sprite);
		}

		public void SetRoverImage(Sprite sprite)
		{
			RoverImage.sprite = sprite;
			RoverImage.enabled = true;
			RemoveButton.gameObject.SetActive(true);
		}

		public void HideAddButton()
		{
			AddButton.gameObject.SetActive(false);
		}

		protected void Start()
		{
			// MessageBox has to be assigned before a remove or select click, since both handlers
			// call it.
			AddButton.onClick.AddListener(() => { SaveCurrentRoverRequested(this, EventArgs.Empty); });
			RemoveButton.onClick.AddListener(OnRemoveButtonClicked);
			SelectRoverButton.onClick.AddListener(OnSelectRoverClicked);
		}

		public void OnRemoveButtonClicked()
		{
			MessageBox.ShowConfirmationMessageWithOkCancelButtons("Are you sure you want remove this design?", () => { DeleteRequested(this, EventArgs.Empty); });
		}

		private void OnSelectRoverClicked()
		{
			MessageBox.ShowConfirmationMessageWithOkCancelButtons("Current rover will be replaced.", () => { SelectRoverRequested(this, EventArgs.Empty); });
		}

		public void Destroy()
		{
			// This binds to the static Object.Destroy overload and removes the item's whole
			// GameObject.
			Destroy(gameObject);
		}
	}
}
