/*
 * Narrow contract for removing a single build component from a repository.
 */
using TelteZo.Domain.Game.Building.Components.BaseTypes;

namespace TelteZo.Domain.Game.Building.Repositories
{
    public interface IRemoveComponent
    {
        void RemoveComponent(BuildComponent component);
    }
}
