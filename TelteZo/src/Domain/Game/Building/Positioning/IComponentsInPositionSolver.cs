/*
 * Answers position queries about build components: whether one component occupies a point, which
 * components occupy it, and which of those is the outermost.
 */
using TelteZo.Domain.Game.Building.Components.BaseTypes;
using TelteZo.Domain.Game.Maths;
using System.Collections.Generic;

namespace TelteZo.Domain.Game.Building.Positioning
{
    public interface IComponentsInPositionSolver
    {
        bool ComponentIsInPosition(BuildComponent component, Vector position);
        IList<BuildComponent> GetComponentsInPosition(Vector position);
        BuildComponent GetOutermostComponentInPosition(Vector position);
    }
}
