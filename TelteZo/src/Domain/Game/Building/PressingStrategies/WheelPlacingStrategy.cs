using TelteZo.Domain.Game.Building.Creating.Wheels;
using TelteZo.Domain.Game.Building.Input;

namespace TelteZo.Domain.Game.Building.PressingStrategies
{
    /// <summary>
    /// A press that starts on the add-wheel button: the new wheel follows it and is placed where
    /// it ends.
    /// </summary>
    public class WheelPlacingStrategy : IPressingStrategy
    {
        readonly WheelBuilder _wheelBuilder;


        public WheelPlacingStrategy(WheelBuilder wheelBuilder)
        {
            _wheelBuilder = wheelBuilder;
        }


        public void StartPressing(IPressingSession pressingSession)
        {
            _wheelBuilder.StartBuilding(pressingSession.CurrentPosition);
            pressingSession.PositionChanged += (sender, args) => _wheelBuilder.MoveTo(args.Position);
            pressingSession.Released += (sender, args) => _wheelBuilder.FinishBuilding();
        }
    }
}
