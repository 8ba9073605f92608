namespace TelteZo.UI.Game.Driving
{
	using UnityEngine;

	/// <summary>
	/// The music of the drives; silent when the player turned music off in the settings
	/// (PlayerPrefs "Music" 0).
	/// </summary>
	public class GameMusicManager : MonoBehaviour
	{
		public AudioSource Music;

		public void StartMusic()
		{
			if (PlayerPrefs.GetInt("Music", 1) == 0) return;

			Music.Play();
		}

		public void StopMusic()
		{
			Music.Stop();
		}
	}
}
