/*
 * Creates new pressing sessions and can release all of them at once.
 */
namespace TelteZo.Domain.Game.Building.Input
{
    public interface IPressingSessionManager
    {

        IPressingSession CreateNewPressingSession();
        void ReleaseAllPressingSessions();
    }
}
