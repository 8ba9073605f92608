/*
 * Answers which permanent build components cover a point. A bar is hit within half its thickness
 * of the segment between its pivots; other components are hit within a radius chosen by type
 * around their position. Hits are ordered by a layer number for each type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TelteZo.Domain.Game.Building.Components;
using TelteZo.Domain.Game.Building.Components.BaseTypes;
using TelteZo.Domain.Game.Building.Repositories;
using TelteZo.Domain.Game.Maths;

namespace TelteZo.Domain.Game.Building.Positioning
{
    /// <summary>
    /// Hit tests the build's permanent components. Outermost first: pivots lie over bars, bars over
    /// wheels, wheels over Marvin; among equals the later added lies over.
    /// </summary>
    public class ComponentsInPositionSolver : IComponentsInPositionSolver
    {
        readonly BuildComponentRepository _repository;


        public ComponentsInPositionSolver(BuildComponentRepository repository)
        {
            _repository = repository;
        }


        public bool ComponentIsInPosition(BuildComponent component, Vector position)
        {
            var bar = component as PivotConnection;
            if (bar != null)
            {
                return DistanceToSegment(position, bar.Start.Position, bar.End.Position) <= PivotConnection.HalfThickness;
            }
            return component.Position.DistanceTo(position) <= RadiusOf(component);
        }


        public IList<BuildComponent> GetComponentsInPosition(Vector position)
        {
            // Reverse runs before the sort because OrderByDescending is stable, so within one
            // layer the reversed order survives: with pivots P1 then P2 both hit, the result is
            // P2, P1.
            return _repository.Components
                .Where(c => !c.IsTemporary && ComponentIsInPosition(c, position))
                .Reverse()
                .OrderByDescending(Layer)
                .ToList();
        }


        public BuildComponent GetOutermostComponentInPosition(Vector position)
        {
            return GetComponentsInPosition(position).FirstOrDefault();
        }


        static double RadiusOf(BuildComponent component)
        {
            if (component is Pivot) return Pivot.Radius;
            if (component is Wheel) return Wheel.Radius;
            // Anything that is neither a pivot nor a wheel falls back to Marvin's radius.
            return Marvin.Radius;
        }


        static int Layer(BuildComponent component)
        {
            if (component is Pivot) return 3;
            if (component is PivotConnection) return 2;
            if (component is Wheel) return 1;
            return 0;
        }


        static double DistanceToSegment(Vector point, Vector start, Vector end)
        {
            var segment = end - start;
            var lengthSquared = segment.X * segment.X + segment.Y * segment.Y;
            // t is the point's projection onto the segment, as a fraction of the segment's length.
            // It is clamped to 0..1 so the nearest point stays on the segment, and a zero-length
            // bar uses its start. For segment (0,0)-(10,0) and point (15,3), t is 1.5 and is
            // clamped to 1, so the distance to (10,0) is about 5.83.
            var t = lengthSquared == 0 ? 0 : ((point.X - start.X) * segment.X + (point.Y - start.Y) * segment.Y) / lengthSquared;
            return point.DistanceTo(start + segment * Math.Max(0, Math.Min(1, t)));
        }
    }
}
