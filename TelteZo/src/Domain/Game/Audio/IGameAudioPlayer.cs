/*
 * Game sound triggers: sounds for building pivots and wheels, removal, star consumption and taps,
 * plus starting and stopping music.
 */
namespace TelteZo.Domain.Game.Audio
{
    public interface IGameAudioPlayer
    {
        void PlayPivotBuildingSound();
        void PlayWheelBuildingSound();
        void PlayComponentRemovedSound();
        void PlayConsumeStarSound();
        void PlayTapSound();
        void StartGameMusic();
        void StopGameMusic();
    }
}
