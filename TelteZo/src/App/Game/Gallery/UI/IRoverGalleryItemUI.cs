/*
 * One rover gallery entry: shows a rover image texture, can hide its add button or destroy itself,
 * and raises save, delete and select requests.
 */
namespace TelteZo.App.Game.Gallery.UI
{
    using System;
    using UnityEngine;

    public interface IRoverGalleryItemUI
    {
        void SetRoverImage(Texture2D imageAsTexture);

        event EventHandler SaveCurrentRoverRequested;
        void HideAddButton();
        void Destroy();
        event EventHandler DeleteRequested;
        event EventHandler SelectRoverRequested;
    }
}
