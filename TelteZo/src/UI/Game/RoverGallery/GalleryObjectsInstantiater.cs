/*
 * Creates gallery item objects under one parent and hands each new RoverGalleryItemUI the shared
 * message box and audio source. It clears the items by destroying every child of that parent.
 */
namespace TelteZo.UI.Game.RoverGallery
{
	using App.Game.Gallery.Populating;
	using App.Shared.Extensions;
	using App.Game.Gallery.UI;
	using Common;
	using UnityEngine;

	public class GalleryObjectsInstantiater : MonoBehaviour, IGalleryObjectsInstantiater
	{
		public GameObject GalleryItemObjectPrefab;
		public Transform GalleryItemParentTransform;
		public MessageBox MessageBoxForGalleryObjects;
		public AudioSource AudioSourceForGalleryObjects;

		public IRoverGalleryItemUI InstantiateGalleryObject()
		{
			var galleryObject = Instantiate(GalleryItemObjectPrefab, GalleryItemParentTransform);
			var galleryItemUi = galleryObject.GetComponent<RoverGalleryItemUI>();
			// The item's MessageBox and AudioSource are plain properties, so these assignments are
			// what give it its dialogs and sound.
			galleryItemUi.MessageBox = MessageBoxForGalleryObjects;
			galleryItemUi.AudioSource = AudioSourceForGalleryObjects;
			return galleryItemUi;
		}

		public Transform GetItemParentTransform()
		{
			return GalleryItemParentTransform;
		}
		
		public void ClearGalleryObjects()
		{
			GalleryItemParentTransform.DestroyAllChilds();
		}
	}
}
