/*
 * Single parameterless FixedUpdate method, named after Unity's fixed-step callback, for
 * implementers.
 */
namespace TelteZo.App.Shared.UnityInterfaces
{
    public interface IFixedUpdatable
    {
        void FixedUpdate();
    }
}
