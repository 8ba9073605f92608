/*
 * Chooses Marvin's face from the last health value and a temporary damaged face. While the
 * damaged-face coroutine runs, SetCurrentHealth only stores the health; when the coroutine ends,
 * it shows the face for the stored value. ShowDestroyedFace cancels a pending coroutine so that it
 * cannot later replace the destroyed face.
 */
namespace TelteZo.UI.Game.Driving
{
	using System.Collections;
	using App.Game.Driving.Controlling;
	using UnityEngine;

	/// <summary>
	/// On Marvin's prefab: his face follows his health (happy, worried below half, and destroyed),
	/// with a pained face for a moment after each hit.
	/// </summary>
	public class MarvinExpressionController : MonoBehaviour, IMarvinExpressionController
	{
		private const float DamagedFaceSeconds = 0.5f;

		public SpriteRenderer Face;
		public Sprite HappyFace;
		public Sprite WorriedFace;
		public Sprite DamagedFace;
		public Sprite DestroyedFace;

		private float _health = 1f;
		private Coroutine _damagedFaceCoroutine;

		public void SetCurrentHealth(float health)
		{
			_health = health;
			if (_damagedFaceCoroutine == null)
			{
				ShowHealthFace();
			}
		}

		public void ShowDamagedFace()
		{
			if (_damagedFaceCoroutine != null)
			{
				StopCoroutine(_damagedFaceCoroutine);
			}
			// Each new hit restarts the half second, so quick successive hits keep the damaged
			// face up.
			_damagedFaceCoroutine = StartCoroutine(DamagedFaceShower());
		}

		public void ShowDestroyedFace()
		{
			if (_damagedFaceCoroutine != null)
			{
				StopCoroutine(_damagedFaceCoroutine);
				_damagedFaceCoroutine = null;
			}
			Face.sprite = DestroyedFace;
		}

		private IEnumerator DamagedFaceShower()
		{
			Face.sprite = DamagedFace;
			yield return new WaitForSeconds(DamagedFaceSeconds);
			_damagedFaceCoroutine = null;
			ShowHealthFace();
		}

		private void ShowHealthFace()
		{
			// For example, 0.6 gives the happy face, 0.3 the worried face, and 0 or less the
			// destroyed face.
			Face.sprite = _health <= 0 ? DestroyedFace : _health < 0.5f ? WorriedFace : HappyFace;
		}
	}
}
