using System.Linq;
using TelteZo.Domain.Common;
using TelteZo.Domain.Game.Audio;
using TelteZo.Domain.Game.Building.Components;
using TelteZo.Domain.Game.Building.Repositories;
using TelteZo.Domain.Game.Maths;

namespace TelteZo.Domain.Game.Building.Creating.Wheels
{
    /// <summary>
    /// Places one new wheel: a temporary wheel follows the press and, when it ends, the wheel goes
    /// onto the nearest pivot it covers, if the validator allows.
    /// </summary>
    public class WheelBuilder
    {
        readonly BuildComponentRepository _repository;
        readonly INewWheelPositionValidator _validator;
        readonly IGameAudioPlayer _gameAudioPlayer;
        TemporaryWheel _temporaryWheel;


        public WheelBuilder(BuildComponentRepository repository, INewWheelPositionValidator validator, IGameAudioPlayer gameAudioPlayer)
        {
            _repository = repository;
            _validator = validator;
            _gameAudioPlayer = gameAudioPlayer;
        }


        public void StartBuilding(Vector position)
        {
            _temporaryWheel = new TemporaryWheel(position);
            _repository.AddComponent(_temporaryWheel);
        }


        public void MoveTo(Vector position)
        {
            _temporaryWheel.MoveTo(position);
        }


        /// <summary>
        /// Returns the wheel built, or null when it was refused.
        /// </summary>
        public Wheel FinishBuilding()
        {
            var position = _temporaryWheel.Position;
            _repository.RemoveComponent(_temporaryWheel);

            var pivot = _repository.Pivots
                .Where(p => p.Position.DistanceTo(position) <= Wheel.Radius)
                .MinByOrDefault(p => p.Position.DistanceTo(position));
            if (!_validator.WheelCanBeAttachedToPivot(_temporaryWheel, pivot)) return null;

            var wheel = new Wheel(pivot);
            _repository.AddComponent(wheel);
            _gameAudioPlayer.PlayWheelBuildingSound();
            return wheel;
        }
    }
}
