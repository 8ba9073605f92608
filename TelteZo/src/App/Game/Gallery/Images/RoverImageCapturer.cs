using TelteZo.UI.Game.RoverGallery;
using UnityEngine;

namespace TelteZo.App.Game.Gallery.Images
{
    /// <summary>
    /// Takes a picture of the rover with the capturing camera: rendering the camera once lets its
    /// CameraImageCapturer grab the frame, cropped to the rover, in OnPostRender.
    /// </summary>
    public class RoverImageCapturer
    {
        private readonly Camera _camera;

        public RoverImageCapturer(Camera camera)
        {
            _camera = camera;
        }

        public Texture2D CaptureImage()
        {
            var cameraImageCapturer = _camera.GetComponent<CameraImageCapturer>();
            cameraImageCapturer.Grab = true;
            _camera.Render();
            return cameraImageCapturer.ImageTexture;
        }
    }
}
