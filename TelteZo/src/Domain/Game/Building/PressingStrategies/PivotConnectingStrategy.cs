/*
 * Builds bars from pivots by press. StartPressing hit tests the press's start and, if a pivot is
 * there, adds a temporary connection whose end follows the snapped press. On release it removes
 * that connection and either selects the pivot for a tap or calls Connect with the release
 * position. Connect checks the spring limit, finds or creates the end pivot, refuses duplicate
 * bars and adds a spring or steel bar according to ConnectionMaterial.
 */
using System.Linq;
using TelteZo.CoreObjects.Players;
using TelteZo.Domain.Game.Audio;
using TelteZo.Domain.Game.Building.Components;
using TelteZo.Domain.Game.Building.Components.BaseTypes;
using TelteZo.Domain.Game.Building.Creating.PivotConnections;
using TelteZo.Domain.Game.Building.Input;
using TelteZo.Domain.Game.Building.Positioning;
using TelteZo.Domain.Game.Building.Positioning.Dragging.Snapping;
using TelteZo.Domain.Game.Building.Repositories;
using TelteZo.Domain.Game.Building.Selecting;
using TelteZo.Domain.Game.Maths;

namespace TelteZo.Domain.Game.Building.PressingStrategies
{
    /// <summary>
    /// Draws a bar of the selected material from the pressed pivot to the pivot where the press
    /// ends, or to a new pivot there. A tap selects the pivot instead.
    /// </summary>
    public class PivotConnectingStrategy : IPressingStrategy
    {
        readonly BuildComponentRepository _repository;
        readonly IComponentsInPositionSolver _solver;
        readonly ISnapper _snapper;
        readonly ComponentSelection _selection;
        readonly ComponentLevels _componentLevels;
        readonly IGameAudioPlayer _gameAudioPlayer;


        public PivotConnectingStrategy(BuildComponentRepository repository, IComponentsInPositionSolver solver, ISnapper snapper,
            ComponentSelection selection, ComponentLevels componentLevels, IGameAudioPlayer gameAudioPlayer)
        {
            _repository = repository;
            _solver = solver;
            _snapper = snapper;
            _selection = selection;
            _componentLevels = componentLevels;
            _gameAudioPlayer = gameAudioPlayer;
        }


        public ConnectionMaterial ConnectionMaterial { get; set; }


        public void StartPressing(IPressingSession pressingSession)
        {
            var start = _solver.GetOutermostComponentInPosition(pressingSession.InitialPosition) as Pivot;
            // A press that starts off a pivot is ignored: nothing is drawn and no Released handler
            // is added, so it neither selects nor connects.
            if (start == null) return;

            var temporaryConnection = new TemporaryPivotConnection(start, start.Position);
            _repository.AddComponent(temporaryConnection);
            pressingSession.PositionChanged += (sender, args) => temporaryConnection.MoveEndTo(_snapper.ConvertToSnappedPositionIfRequired(args.Position));
            pressingSession.Released += (sender, args) =>
            {
                // The temporary bar is removed first, whichever way the press ends.
                _repository.RemoveComponent(temporaryConnection);
                if (pressingSession.TotalMovement.Length < ComponentSelection.MaxTapMovement)
                {
                    _selection.Select(start);
                }
                else
                {
                    Connect(start, pressingSession.CurrentPosition);
                }
            };
        }


        void Connect(Pivot start, Vector releasePosition)
        {
            // Only springs are limited here; this strategy makes no count check for steel bars.
            if (ConnectionMaterial == ConnectionMaterial.Spring && _repository.SpringCount >= _componentLevels.MaxSpringCount) return;

            var endPosition = _snapper.ConvertToSnappedPositionIfRequired(releasePosition);
            // The raw release position is tried first, so a pivot the press ended on wins even if
            // snapping would move away from it; the snapped position is the fallback. The start
            // pivot is excluded, so releasing on it never makes a bar to itself.
            var end = FindPivot(releasePosition, start) ?? FindPivot(endPosition, start);
            if (end == null)
            {
                // No new pivot is made inside the start pivot's radius; for example, a snapped end
                // 10 units from the start lies within Pivot.Radius 15, so nothing is built.
                if (_solver.ComponentIsInPosition(start, endPosition)) return;
                end = new Pivot(endPosition);
                _repository.AddComponent(end);
            }
            else if (_repository.Bars.Any(b => b.Connects(start, end))) return;

            // This line is reached with a new end pivot, or with an existing one that no bar joins
            // to the start yet; any material other than Spring builds steel.
            _repository.AddComponent(ConnectionMaterial == ConnectionMaterial.Spring ? (PivotConnection)new SpringBar(start, end) : new SteelBar(start, end));
            _gameAudioPlayer.PlayPivotBuildingSound();
        }


        Pivot FindPivot(Vector position, Pivot except)
        {
            return _repository.Pivots.FirstOrDefault(p => p != except && _solver.ComponentIsInPosition(p, position));
        }
    }
}
