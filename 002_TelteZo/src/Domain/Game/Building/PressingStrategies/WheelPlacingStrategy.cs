using System;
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
        readonly Func<WheelBuilder> _wheelBuilderFactory;


        public WheelPlacingStrategy(Func<WheelBuilder> wheelBuilderFactory)
        {
            _wheelBuilderFactory = wheelBuilderFactory;
        }

        /// <summary>
        /// The one the container takes: a factory it made would resolve from the composition's
        /// lifetime scope, which is disposed once the router is built.
        /// </summary>
        public WheelPlacingStrategy(BuildComponentRepository repository, INewWheelPositionValidator validator, IGameAudioPlayer gameAudioPlayer)
            : this(() => new WheelBuilder(repository, validator, gameAudioPlayer))
        {
        }


        public void StartPressing(IPressingSession pressingSession)
        {
            var wheelBuilder = _wheelBuilderFactory();
            wheelBuilder.StartBuilding(pressingSession.CurrentPosition);
            pressingSession.PositionChanged += (sender, args) => wheelBuilder.MoveTo(args.Position);
            pressingSession.Released += (sender, args) => wheelBuilder.FinishBuilding();
        }
    }
}
