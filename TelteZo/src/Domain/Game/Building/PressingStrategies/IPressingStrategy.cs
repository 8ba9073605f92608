/*
 * Strategy that takes a newly started pressing session and handles the press from there.
 */
using TelteZo.Domain.Game.Building.Input;

namespace TelteZo.Domain.Game.Building.PressingStrategies
{
    public interface IPressingStrategy
    {
        void StartPressing(IPressingSession pressingSession);
    }
}
