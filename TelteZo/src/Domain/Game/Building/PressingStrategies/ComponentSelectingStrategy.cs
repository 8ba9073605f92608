/*
 * Turns a short press into a selection: on release it checks how far the press moved and, for a
 * tap, selects the outermost component at the press's start.
 */
using TelteZo.Domain.Game.Building.Input;
using TelteZo.Domain.Game.Building.Positioning;
using TelteZo.Domain.Game.Building.Selecting;

namespace TelteZo.Domain.Game.Building.PressingStrategies
{
    /// <summary>
    /// A tap selects the part under it, or clears the selection on empty ground; nothing moves.
    /// </summary>
    public class ComponentSelectingStrategy : IPressingStrategy
    {
        readonly IComponentsInPositionSolver _solver;
        readonly ComponentSelection _selection;


        public ComponentSelectingStrategy(IComponentsInPositionSolver solver, ComponentSelection selection)
        {
            _solver = solver;
            _selection = selection;
        }


        public void StartPressing(IPressingSession pressingSession)
        {
            pressingSession.Released += (sender, args) =>
            {
                // Presses that moved MaxTapMovement or more count as drags and leave the selection
                // alone; the hit test uses the initial position, not where the press ended.
                if (pressingSession.TotalMovement.Length >= ComponentSelection.MaxTapMovement) return;
                _selection.Select(_solver.GetOutermostComponentInPosition(pressingSession.InitialPosition));
            };
        }
    }
}
