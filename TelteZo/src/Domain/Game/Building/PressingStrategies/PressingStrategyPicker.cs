using TelteZo.Domain.Game.Building.Components;
using TelteZo.Domain.Game.Building.Positioning;
using TelteZo.Domain.Game.Building.Selecting;
using TelteZo.Domain.Game.Maths;

namespace TelteZo.Domain.Game.Building.PressingStrategies
{
    /// <summary>
    /// What a press in the build area does, by the part under it: the selected pivot is dragged,
    /// another pivot is drawn from, anything else is selected (empty ground clears the selection).
    /// </summary>
    public class PressingStrategyPicker
    {
        readonly IComponentsInPositionSolver _solver;
        readonly ComponentSelection _selection;
        readonly PivotMovingStrategy _pivotMovingStrategy;
        readonly PivotConnectingStrategy _pivotConnectingStrategy;
        readonly ComponentSelectingStrategy _componentSelectingStrategy;


        public PressingStrategyPicker(IComponentsInPositionSolver solver, ComponentSelection selection, PivotMovingStrategy pivotMovingStrategy,
            PivotConnectingStrategy pivotConnectingStrategy, ComponentSelectingStrategy componentSelectingStrategy)
        {
            _solver = solver;
            _selection = selection;
            _pivotMovingStrategy = pivotMovingStrategy;
            _pivotConnectingStrategy = pivotConnectingStrategy;
            _componentSelectingStrategy = componentSelectingStrategy;
        }


        public IPressingStrategy PickStrategy(Vector pressPosition)
        {
            var pivot = _solver.GetOutermostComponentInPosition(pressPosition) as Pivot;
            if (pivot == null) return _componentSelectingStrategy;
            return pivot == _selection.Selected ? (IPressingStrategy)_pivotMovingStrategy : _pivotConnectingStrategy;
        }
    }
}
