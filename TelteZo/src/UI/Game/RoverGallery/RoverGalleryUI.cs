/*
 * Opens the rover gallery screen, closing it again at once when the Marvin components parent is
 * inactive. In Start it sizes the grid cells to fill the parent width in three columns, or in two
 * when three would be narrower than 200 units.
 */
namespace TelteZo.UI.Game.RoverGallery
{
	using GameAnalyticsSDK;
	using App.Game.Gallery.UI;
	using Common;
	using Common.BaseTypes;
	using UnityEngine;
	using UnityEngine.UI;

	public class RoverGalleryUI : UIBase, IRoverGalleryUI
	{
		public RectTransform GridParentRect;
		public GameObject MarvinComponentsParent;
		public MessageBox MessageBox;
		public AudioClip TapSound;

		protected override void OnEnable()
		{
			if (!MarvinComponentsParent.activeSelf)
			{
                gameObject.SetActive(false);
			}
            GameAnalytics.NewDesignEvent("Rover gallery visit");
            base.OnEnable();
		}

		public void ReplaceRover()
		{
			MessageBox.ShowConfirmationMessageWithOkCancelButtons("Current rover will be replaced.", () => { });
		}

		private void Start()
		{
			var grid = GridParentRect.GetComponent<GridLayoutGroup>();
			grid.constraintCount = 3;
			var width = CellWidth(grid);
			if (width < 200)
			{
				grid.constraintCount = 2;
				width = CellWidth(grid);
			}
			grid.cellSize = new Vector2(width, CellHeight(width));
		}

		private float CellWidth(GridLayoutGroup grid)
		{
			// A width of 700, padding of 20 each side, spacing of 10 and 3 columns give 660/3
			// minus 6.67, about 213.3, with a cell height of 146.1.
			return (GridParentRect.rect.width - grid.padding.left -grid.padding.right) / grid.constraintCount
				- (float)(grid.constraintCount - 1) / grid.constraintCount * grid.spacing.x;
		}

		private float CellHeight(float width)
		{
			return width * 0.685f;
		}
	}
}
