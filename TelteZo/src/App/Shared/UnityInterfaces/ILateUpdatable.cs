/*
 * Single parameterless LateUpdate method, named after Unity's late-frame callback, for
 * implementers.
 */
namespace TelteZo.App.Shared.UnityInterfaces
{
    public interface ILateUpdatable
    {
        void LateUpdate();
    }
}
