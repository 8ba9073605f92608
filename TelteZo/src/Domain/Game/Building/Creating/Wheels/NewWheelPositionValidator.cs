using System.Linq;
using TelteZo.CoreObjects.Players;
using TelteZo.Domain.Game.Building.Components;
using TelteZo.Domain.Game.Building.Repositories;

namespace TelteZo.Domain.Game.Building.Creating.Wheels
{
    /// <summary>
    /// A wheel needs a pivot of the build without a wheel, and room under the level's wheel count.
    /// </summary>
    public class NewWheelPositionValidator : INewWheelPositionValidator
    {
        readonly BuildComponentRepository _repository;
        readonly ComponentLevels _componentLevels;


        public NewWheelPositionValidator(BuildComponentRepository repository, ComponentLevels componentLevels)
        {
            _repository = repository;
            _componentLevels = componentLevels;
        }


        public bool WheelCanBeAttachedToPivot(Wheel wheel, Pivot pivot)
        {
            return pivot != null
                && _repository.Pivots.Contains(pivot)
                && _repository.Wheels.All(w => w.Pivot != pivot)
                && _repository.WheelCount < _componentLevels.MaxWheelCount;
        }
    }
}
