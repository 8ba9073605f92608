/*
 * Plays one-shot interface sounds through a single AudioSource, with one method per clip. It
 * starts or stops game music by looking up a GameMusicManager in the scene.
 */
namespace TelteZo.UI.Game
{
	using Driving;
	using UnityEngine;
	using Domain.Game.Audio;

	public class GameAudioPlayer : MonoBehaviour, IGameAudioPlayer
	{
		public AudioSource AudioSource;
		public AudioClip PivotBuiltAudioClip;
		public AudioClip WheelBuiltAudioClip;
		public AudioClip ComponentRemovedAudioClip;
		public AudioClip ConsumeStarAudioClip;
		public AudioClip TapAudioClip;

		public void PlayPivotBuildingSound()
		{
			PlayAudioClip(PivotBuiltAudioClip);
		}

		public void PlayWheelBuildingSound()
		{
			PlayAudioClip(WheelBuiltAudioClip);
		}

		public void PlayComponentRemovedSound()
		{
			PlayAudioClip(ComponentRemovedAudioClip);
		}
		
		public void PlayConsumeStarSound()
		{
			PlayAudioClip(ConsumeStarAudioClip);
		}

		public void PlayTapSound()
		{
			PlayAudioClip(TapAudioClip);
		}

		public void StartGameMusic()
		{
			// The lookup runs on every call; when no manager is in the scene, the music call is
			// skipped.
			var gameMusicManager = FindObjectOfType<GameMusicManager>();
			if (gameMusicManager != null)
			{
				gameMusicManager.StartMusic();
			}
		}

		public void StopGameMusic()
		{
			var gameMusicManager = FindObjectOfType<GameMusicManager>();
			if (gameMusicManager != null)
			{
				gameMusicManager.StopMusic();
			}
		}

		private void PlayAudioClip(AudioClip clip)
		{
			// PlayOneShot lets clips overlap rather than cutting off one that is already playing.
			AudioSource.PlayOneShot(clip);
		}
	}
}
