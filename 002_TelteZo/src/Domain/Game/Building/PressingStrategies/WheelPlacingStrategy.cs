using TelteZo.Domain.Game.Building.Creating.Wheels;
using TelteZo.Domain.Game.Audio;
using TelteZo.Domain.Game.Building.Input;
using TelteZo.Domain.Game.Building.Repositories;

namespace TelteZo.Domain.Game.Building.PressingStrategies
{
    /// <summary>
    /// A press that starts on the add-wheel button: the new wheel follows it and is placed where
    /// it ends.
    /// </summary>
    public class WheelPlacingStrategy : IPressingStrategy
    {
        readonly BuildComponentRepository _repository;
        readonly INewWheelPositionValidator _validator;
        readonly IGameAudioPlayer _gameAudioPlayer;


        public WheelPlacingStrategy(BuildComponentRepository repository, INewWheelPositionValidator validator, IGameAudioPlayer gameAudioPlayer)
        {
            _repository = repository;
            _validator = validator;
            _gameAudioPlayer = gameAudioPlayer;
        }


        public void StartPressing(IPressingSession pressingSession)
        {
            var wheelBuilder = new WheelBuilder(_repository, _validator, _gameAudioPlayer);
            wheelBuilder.StartBuilding(pressingSession.CurrentPosition);
            pressingSession.PositionChanged += (sender, args) => wheelBuilder.MoveTo(args.Position);
            pressingSession.Released += (sender, args) => wheelBuilder.FinishBuilding();
        }
    }
}
