/*
 * Rebuilds the rover gallery from storage each time its UI is enabled. Each PNG in the gallery
 * images directory becomes a slot: its picture is read from the file, and its component
 * serialization is read from PlayerPrefs under the item's key. A filled slot can load that
 * serialization into the current build, or delete both file and key. An empty slot, added when
 * RoverGallery says so, saves the current rover as a new item. Saving and deleting both redraw by
 * calling ShowGallery again.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TelteZo.App.Game.Building.Persistence;
using TelteZo.App.Game.Common.UI;
using TelteZo.App.Game.Gallery.Images;
using TelteZo.App.Game.Gallery.Populating;
using TelteZo.Domain.Gallery;
using UnityEngine;

namespace TelteZo.App.Game.Gallery.UI
{
    /// <summary>
    /// Fills the rover gallery each time it is shown: one slot a saved rover, and an empty slot to
    /// save the current rover while there is room. A saved rover is its picture (a PNG file) and
    /// its components (in PlayerPrefs); selecting one replaces the current rover, deleting one
    /// removes both.
    /// </summary>
    public class RoverGalleryUIController
    {
        private readonly IGalleryObjectsInstantiater _galleryObjectsInstantiater;
        private readonly RoverImageCapturer _roverImageCapturer;
        private readonly DivisionComponentsPersistentHandler _divisionComponentsPersistentHandler;
        private readonly IGameUISwitcher _gameUISwitcher;

        public RoverGalleryUIController(IRoverGalleryUI roverGalleryUI,
            IGalleryObjectsInstantiater galleryObjectsInstantiater,
            RoverImageCapturer roverImageCapturer,
            DivisionComponentsPersistentHandler divisionComponentsPersistentHandler,
            IGameUISwitcher gameUISwitcher)
        {
            _galleryObjectsInstantiater = galleryObjectsInstantiater;
            _roverImageCapturer = roverImageCapturer;
            _divisionComponentsPersistentHandler = divisionComponentsPersistentHandler;
            _gameUISwitcher = gameUISwitcher;

            // No gallery is cached; every enable reads the directory again.
            roverGalleryUI.Enabled += (sender, args) => ShowGallery();
        }

        private void ShowGallery()
        {
            // Every call instantiates all slots anew, so the old ones must go first. Otherwise
            // redrawing after a save or delete would duplicate them.
            _galleryObjectsInstantiater.ClearGalleryObjects();
            var roverGallery = LoadRoverGallery();

            foreach (var galleryItem in roverGallery.GalleryItems)
            {
                // 2x2 is only a starting size. LoadImage replaces it with the PNG's own
                // dimensions.
                var texture = new Texture2D(2, 2);
                texture.LoadImage(galleryItem.ImageAsBytes);

                var galleryItemUI = _galleryObjectsInstantiater.InstantiateGalleryObject();
                galleryItemUI.SetRoverImage(texture);
                galleryItemUI.HideAddButton();
                // The lambdas capture this item, so each slot's buttons act on its own rover.
                galleryItemUI.SelectRoverRequested += (sender, args) => SelectRover(galleryItem);
                galleryItemUI.DeleteRequested += (sender, args) => DeleteGalleryItem(galleryItem);
            }

            if (roverGallery.EmptyItemShouldBeAdded)
            {
                var emptyItemUI = _galleryObjectsInstantiater.InstantiateGalleryObject();
                emptyItemUI.SaveCurrentRoverRequested += (sender, args) => SaveCurrentRover();
            }
        }

        /// <summary>
        /// Oldest first.
        /// </summary>
        private static RoverGallery LoadRoverGallery()
        {
            var directory = RoverGalleryItem.GalleryItemImagesDirectory;
            // Creation time orders the items, and the name breaks ties so equal times still get a
            // fixed order. A missing directory gives an empty gallery.
            var imageFiles = directory.Exists ? directory.GetFiles("*.png").OrderBy(f => f.CreationTimeUtc).ThenBy(f => f.Name) : Enumerable.Empty<FileInfo>();
            var galleryItems = new List<RoverGalleryItem>();

            foreach (var imageFile in imageFiles)
            {
                // The file name without extension is parsed as the item's Guid. A PNG whose name
                // is not a Guid makes Guid.Parse throw.
                var galleryItem = new RoverGalleryItem(Guid.Parse(Path.GetFileNameWithoutExtension(imageFile.Name)));
                galleryItem.SetData(File.ReadAllBytes(imageFile.FullName), PlayerPrefs.GetString(galleryItem.ComponentSerializationKey));
                galleryItems.Add(galleryItem);
            }

            return new RoverGallery(galleryItems);
        }

        private void SaveCurrentRover()
        {
            var galleryItem = new RoverGalleryItem(Guid.NewGuid());
            galleryItem.SetData(_roverImageCapturer.CaptureImage().EncodeToPNG(), _divisionComponentsPersistentHandler.GetSerializationOfCurrentState());

            // Needed before the first save, since the directory may not exist yet. Create does
            // nothing when it already exists.
            RoverGalleryItem.GalleryItemImagesDirectory.Create();
            File.WriteAllBytes(galleryItem.ImagePath, galleryItem.ImageAsBytes);
            PlayerPrefs.SetString(galleryItem.ComponentSerializationKey, galleryItem.ComponentSerialization);
            // Writes the new key to disk at once rather than waiting for the application to quit.
            PlayerPrefs.Save();

            ShowGallery();
        }

        private void DeleteGalleryItem(RoverGalleryItem galleryItem)
        {
            File.Delete(galleryItem.ImagePath);
            PlayerPrefs.DeleteKey(galleryItem.ComponentSerializationKey);
            PlayerPrefs.Save();

            ShowGallery();
        }

        private void SelectRover(RoverGalleryItem galleryItem)
        {
            // Replaces the rover being built with the stored one, then leaves the gallery for the
            // building screen.
            _divisionComponentsPersistentHandler.LoadStateFromSerialization(galleryItem.ComponentSerialization);
            _gameUISwitcher.SwitchToBuildingUI();
        }
    }
}
