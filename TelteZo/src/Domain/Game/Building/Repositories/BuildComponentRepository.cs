using System;
using System.Collections.Generic;
using System.Linq;
using TelteZo.Domain.Game.Building.Components;
using TelteZo.Domain.Game.Building.Components.BaseTypes;
using TelteZo.Domain.Game.Building.Positioning;
using TelteZo.Domain.Game.Maths;

namespace TelteZo.Domain.Game.Building.Repositories
{
    /// <summary>
    /// The components of the rover being built, temporary ones included while a press lasts.
    /// </summary>
    public class BuildComponentRepository : IRemoveComponent
    {
        readonly List<BuildComponent> _components = new List<BuildComponent>();
        readonly IMarvinPivotPositionProvider _marvinPivotPositionProvider;


        public BuildComponentRepository(IMarvinPivotPositionProvider marvinPivotPositionProvider)
        {
            _marvinPivotPositionProvider = marvinPivotPositionProvider;
        }


        public event EventHandler<BuildComponentEventArgs> ComponentAdded = delegate { };


        public event EventHandler<BuildComponentEventArgs> ComponentRemoved = delegate { };


        /// <summary>
        /// In the order they were added.
        /// </summary>
        public IReadOnlyList<BuildComponent> Components => _components;


        public Marvin Marvin => _components.OfType<Marvin>().FirstOrDefault();


        public IEnumerable<Pivot> Pivots => _components.OfType<Pivot>();


        public IEnumerable<Wheel> Wheels => _components.OfType<Wheel>().Where(w => !w.IsTemporary);


        public IEnumerable<PivotConnection> Bars => _components.OfType<PivotConnection>().Where(b => !b.IsTemporary);


        public int WheelCount => Wheels.Count();


        public int SpringCount => _components.OfType<SpringBar>().Count();


        public void AddComponent(BuildComponent component)
        {
            _components.Add(component);
            ComponentAdded(this, new BuildComponentEventArgs(component));
        }


        /// <summary>
        /// A pivot goes with its bars and its wheel; Marvin and his pivots stay.
        /// </summary>
        public void RemoveComponent(BuildComponent component)
        {
            if (!component.IsRemovable || !_components.Contains(component)) return;

            var pivot = component as Pivot;
            if (pivot != null)
            {
                var dependants = _components.Where(c => (c as PivotConnection)?.IsConnectedTo(pivot) == true || (c as Wheel)?.Pivot == pivot).ToList();
                dependants.ForEach(Remove);
            }
            Remove(component);
        }


        /// <summary>
        /// Removes every component, Marvin included, e.g. before a saved rover is put in place.
        /// </summary>
        public void Clear()
        {
            _components.ToList().ForEach(Remove);
        }


        /// <summary>
        /// Leaves only Marvin with his fixed pivots: the start of every build.
        /// </summary>
        public void Reset(Vector positionOfMarvin)
        {
            Clear();
            AddComponent(new Marvin(positionOfMarvin));
            foreach (var position in _marvinPivotPositionProvider.GetMarvinRelativePivotPositions(positionOfMarvin))
            {
                AddComponent(new Pivot(position, true));
            }
        }


        void Remove(BuildComponent component)
        {
            _components.Remove(component);
            ComponentRemoved(this, new BuildComponentEventArgs(component));
        }
    }
}
