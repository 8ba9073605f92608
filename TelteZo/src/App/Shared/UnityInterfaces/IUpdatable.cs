/*
 * Single parameterless Update method, named after Unity's per-frame callback, for implementers.
 */
namespace TelteZo.App.Shared.UnityInterfaces
{
    public interface IUpdatable
    {
        void Update();
    }
}
