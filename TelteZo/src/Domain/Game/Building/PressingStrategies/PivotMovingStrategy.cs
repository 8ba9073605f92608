/*
 * Drags the pivot under the start of a press, unless there is none or it is fixed. It ties the
 * press session's events to a dragging pioneer built with the snapper. Each position change hands
 * the pioneer the pivot's start position plus the press's total movement. The pioneer's move event
 * then relocates the pivot, and releasing the press discards the pioneer.
 */
using TelteZo.Domain.Game.Building.Components;
using TelteZo.Domain.Game.Building.Input;
using TelteZo.Domain.Game.Building.Positioning;
using TelteZo.Domain.Game.Building.Positioning.Dragging.Pioneers;
using TelteZo.Domain.Game.Building.Positioning.Dragging.Snapping;

namespace TelteZo.Domain.Game.Building.PressingStrategies
{
    /// <summary>
    /// Drags the pressed pivot by the press's movement, snapped while the grid is on.
    /// </summary>
    public class PivotMovingStrategy : IPressingStrategy
    {
        readonly IComponentsInPositionSolver _solver;
        readonly ISnapper _snapper;


        public PivotMovingStrategy(IComponentsInPositionSolver solver, ISnapper snapper)
        {
            _solver = solver;
            _snapper = snapper;
        }


        public void StartPressing(IPressingSession pressingSession)
        {
            var pivot = _solver.GetOutermostComponentInPosition(pressingSession.InitialPosition) as Pivot;
            if (pivot == null || pivot.IsFixed) return;

            // Captured once, so every target is start plus total movement rather than a sum of
            // small steps; e.g. start (100; 50) moved by (15; -5) gives (115; 45).
            var startPosition = pivot.Position;
            IDraggingPioneer pioneer = new DraggingPioneer(_snapper);
            pioneer.ActualComponentShouldMove += (sender, args) => pivot.MoveTo(args.Position);
            pressingSession.PositionChanged += (sender, args) => pioneer.SetPosition(startPosition + pressingSession.TotalMovement);
            pressingSession.Released += (sender, args) => pioneer.Discard();
        }
    }
}
