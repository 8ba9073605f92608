/*
 * Renders the attached camera into a pixel rectangle sized at a fixed 1.6 aspect ratio. On a frame
 * where Grab is set, it reads that rectangle back and crops it to the bounding box of pixels with
 * nonzero alpha. It stores the result in ImageTexture, then clears Grab.
 */
namespace TelteZo.UI.Game.RoverGallery
{
	using UnityEngine;

	public class CameraImageCapturer : MonoBehaviour
	{
		public bool Grab;
		public Texture2D ImageTexture;
		public int ImageWidth = 1000;
		public int ImageHeight
		{
			// A width of 1000 gives a height of 625.
			get { return (int)(ImageWidth / AspectRatio); } 
		}

		private const float AspectRatio = 1.6f;

		private Texture2D _grabTexture;

		private void Start()
		{
			if (ImageWidth > Screen.width)
			{
				ImageWidth = Screen.width - 1;
			}
			// If the derived height still exceeds the screen, the width is recomputed from the
			// screen height; a 400-pixel-high screen gives width 639 and height 399.
			if (ImageHeight > Screen.height)
			{
				ImageWidth = (int) (Screen.height * AspectRatio) - 1;
			}
			GetComponent<Camera>().pixelRect = new Rect(0, 0, ImageWidth, ImageHeight);
			_grabTexture = new Texture2D(ImageWidth, ImageHeight, TextureFormat.RGBA32, false);
		}

		private void OnPostRender()
		{
			if (Grab)
			{
				_grabTexture.ReadPixels(new Rect(0, 0, ImageWidth, ImageHeight), 0, 0);
				_grabTexture.Apply();

				// The box starts inverted so the first pixel with nonzero alpha sets both corners.
				var topLeftOfImage = new Vector2(float.MaxValue, float.MaxValue);
				var bottomRightOfImage = Vector2.zero;

				for (var y = 0; y < _grabTexture.height; y++)
				{
					for (var x = 0; x < _grabTexture.width; x++)
					{
						var alpha = _grabTexture.GetPixel(x, y).a;
						if (alpha != 0)
						{
							if (x < topLeftOfImage.x)
							{
								topLeftOfImage = new Vector2(x, topLeftOfImage.y);
							}
							if (y < topLeftOfImage.y)
							{
								topLeftOfImage = new Vector2(topLeftOfImage.x, y);
							}
							if (x > bottomRightOfImage.x)
							{
								bottomRightOfImage = new Vector2(x, bottomRightOfImage.y);
							}
							if (y > bottomRightOfImage.y)
							{
								bottomRightOfImage = new Vector2(bottomRightOfImage.x, y);
							}
						}
					}
				}

				// With no opaque pixel there is nothing to crop to, and the whole frame is kept.
				if (bottomRightOfImage.x < topLeftOfImage.x)
				{
					topLeftOfImage = Vector2.zero;
					bottomRightOfImage = new Vector2(_grabTexture.width - 1, _grabTexture.height - 1);
				}

				// Corners are inclusive, so columns 10 through 19 give a width of 10.
				var width = (int)(bottomRightOfImage.x - topLeftOfImage.x) + 1;
				var height = (int)(bottomRightOfImage.y - topLeftOfImage.y) + 1;

				var pixels = _grabTexture.GetPixels((int)topLeftOfImage.x, (int)topLeftOfImage.y, width, height);
				ImageTexture = new Texture2D(width, height, TextureFormat.RGBA32, true);
				ImageTexture.SetPixels(pixels);
				ImageTexture.Apply();
				Grab = false;
			}
		}
	}
}
