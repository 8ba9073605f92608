/*
 * Exercises the building domain without any engine: the constructor wires repository, position
 * solver, snapper, selection and pressing strategies, and the helpers drive press sessions through
 * the strategy picker or the wheel-placing strategy. Assertions then read the repository, the
 * selection and component positions. The repository is reset at the origin first, which gives
 * Marvin and two pivots, taken as _left (first) and _right (last).
 */
using System.Collections.Generic;
using System.Linq;
using TelteZo.CoreObjects.Players;
using TelteZo.Domain.Game.Audio;
using TelteZo.Domain.Game.Building.Components;
using TelteZo.Domain.Game.Building.Components.BaseTypes;
using TelteZo.Domain.Game.Building.Creating.PivotConnections;
using TelteZo.Domain.Game.Building.Creating.Wheels;
using TelteZo.Domain.Game.Building.Input;
using TelteZo.Domain.Game.Building.Positioning;
using TelteZo.Domain.Game.Building.Positioning.Dragging.Snapping;
using TelteZo.Domain.Game.Building.Positioning.Dragging.Snapping.Grid;
using TelteZo.Domain.Game.Building.PressingStrategies;
using TelteZo.Domain.Game.Building.Repositories;
using TelteZo.Domain.Game.Building.Selecting;
using TelteZo.Domain.Game.Maths;
using Xunit;

namespace TelteZo.Tests
{
    public class DomainBuildingTests
    {
        /// <summary>
        /// Every sound request is dropped, so strategies that play audio run without a player.
        /// </summary>
        class SilentAudio : IGameAudioPlayer
        {
            public void PlayPivotBuildingSound() { }
            public void PlayWheelBuildingSound() { }
            public void PlayComponentRemovedSound() { }
            public void PlayConsumeStarSound() { }
            public void PlayTapSound() { }
            public void StartGameMusic() { }
            public void StopGameMusic() { }
        }

        /// <summary>
        /// The strategies keep this instance, so a test that lowers MaxSpringCount or MaxWheelCount
        /// after construction changes what they allow.
        /// </summary>
        readonly ComponentLevels _levels = ComponentLevels.CreateStartStateLevels();
        readonly BuildComponentRepository _repository = new BuildComponentRepository(new MarvinPivotPositionProvider());
        readonly BuildingGrid _grid = new BuildingGrid();
        readonly ComponentSelection _selection;
        readonly ComponentsInPositionSolver _solver;
        readonly PressingStrategyPicker _picker;
        readonly PivotConnectingStrategy _connecting;
        readonly WheelPlacingStrategy _wheelPlacing;
        readonly Pivot _left, _right;

        public DomainBuildingTests()
        {
            var audio = new SilentAudio();
            _solver = new ComponentsInPositionSolver(_repository);
            var snapper = new Snapper(_grid);
            _selection = new ComponentSelection(_repository, audio);
            _connecting = new PivotConnectingStrategy(_repository, _solver, snapper, _selection, _levels, audio);
            _picker = new PressingStrategyPicker(_solver, _selection, new PivotMovingStrategy(_solver, snapper), _connecting,
                new ComponentSelectingStrategy(_solver, _selection));
            _wheelPlacing = new WheelPlacingStrategy(new WheelBuilder(_repository, new NewWheelPositionValidator(_repository, _levels), audio));
            _repository.Reset(Vector.Zero);
            _left = _repository.Pivots.First();
            _right = _repository.Pivots.Last();
        }

        static Vector V(double x, double y) => new Vector(x, y);

        /// <summary>
        /// The strategy is picked from the start point alone; the session then follows each path
        /// point and is released, so an empty path releases where it began, which makes a tap.
        /// </summary>
        void Press(Vector from, params Vector[] path)
        {
            var session = new PressingSession(from);
            _picker.PickStrategy(from).StartPressing(session);
            Release(session, path);
        }

        /// <summary>
        /// The wheel strategy is started directly rather than through the picker, at (300, -300);
        /// the session is then moved to at and released there.
        /// </summary>
        void PlaceWheel(Vector at)
        {
            var session = new PressingSession(V(300, -300));
            _wheelPlacing.StartPressing(session);
            Release(session, at);
        }

        static void Release(PressingSession session, params Vector[] path)
        {
            foreach (var position in path) session.MoveTo(position);
            session.ReleaseManually();
        }

        [Theory]
        [InlineData(ConnectionMaterial.Steel, typeof(SteelBar))]
        [InlineData(ConnectionMaterial.Spring, typeof(SpringBar))]
        public void A_bar_drawn_from_a_pivot_to_empty_ground_ends_on_a_new_pivot(ConnectionMaterial material, System.Type barType)
        {
            _connecting.ConnectionMaterial = material;

            // From the left pivot through (-100, -100) to (-200, -150): one bar of the chosen
            // material runs from _left to a new pivot at the release point, and the drag leaves no
            // temporary component behind.
            Press(_left.Position, V(-100, -100), V(-200, -150));

            var bar = Assert.Single(_repository.Bars);
            Assert.IsType(barType, bar);
            Assert.Same(_left, bar.Start);
            Assert.Equal(V(-200, -150), bar.End.Position);
            Assert.Contains(bar.End, _repository.Pivots);
            Assert.DoesNotContain(_repository.Components, c => c.IsTemporary);
        }

        [Fact]
        public void A_bar_to_an_existing_pivot_adds_no_pivot_and_is_not_doubled()
        {
            // The first drag ends 5 units off the right pivot on each axis yet joins it, since no
            // third pivot appears; dragging back between the same pivots adds neither a bar nor a
            // pivot.
            Press(_left.Position, _right.Position + V(5, 5));
            Press(_right.Position, _left.Position);

            Assert.True(Assert.Single(_repository.Bars).Connects(_left, _right));
            Assert.Equal(2, _repository.Pivots.Count());
        }

        [Fact]
        public void Springs_past_the_levels_count_are_refused_steel_is_not()
        {
            // With a limit of one spring, the second spring drag is refused, but a steel bar along
            // the same path is still added, giving two bars.
            _levels.MaxSpringCount = 1;
            _connecting.ConnectionMaterial = ConnectionMaterial.Spring;
            Press(_left.Position, V(-40, -200));
            Press(_right.Position, V(40, -200));
            Assert.Equal(1, _repository.SpringCount);

            _connecting.ConnectionMaterial = ConnectionMaterial.Steel;
            Press(_right.Position, V(40, -200));
            Assert.Equal(2, _repository.Bars.Count());
        }

        [Theory]
        [InlineData(false, 53, -118)]
        [InlineData(true, 40, -120)]
        public void A_tapped_pivot_is_then_dragged_snapped_only_while_the_grid_is_on(bool gridOn, double x, double y)
        {
            Press(_left.Position, V(-100, -100));
            var pivot = _repository.Pivots.Last();
            var barMoves = 0;
            _repository.Bars.Single().PositionChanged += (s, e) => barMoves++;
            _grid.IsEnabled = gridOn;

            // The small drag of (1, 1) selects the new pivot first; only the drag after it moves
            // the pivot, ending at the release point (53, -118) with the grid off and at (40,
            // -120) with it on, and the bar reports the move.
            Press(pivot.Position, pivot.Position + V(1, 1));
            Assert.Same(pivot, _selection.Selected);
            Press(pivot.Position, V(0, -100), V(53, -118));

            Assert.Equal(V(x, y), pivot.Position);
            Assert.True(barMoves > 0);
        }

        [Fact]
        public void Marvins_pivots_do_not_move_and_a_press_on_empty_ground_moves_nothing()
        {
            // A 3-unit drag and a drag to (-40, -43) from Marvin's left pivot move nothing and
            // make no bar, and a drag from empty ground at (300, 100) selects nothing.
            var before = _repository.Components.Select(c => c.Position).ToList();
            Press(_left.Position, _left.Position + V(3, 0));
            Press(_left.Position, V(-40, -43));
            Press(V(300, 100), V(200, 0), V(100, -100));

            Assert.Null(_selection.Selected);
            Assert.Equal(before, _repository.Components.Select(c => c.Position));
            Assert.Empty(_repository.Bars);
        }

        [Theory]
        [InlineData(2, 0, 40, -40, true)]
        [InlineData(2, 0, 70, -10, true)]
        [InlineData(1, 1, 40, -40, false)]
        [InlineData(2, 1, -40, -40, false)]
        [InlineData(2, 0, 200, 200, false)]
        public void A_wheel_goes_only_onto_a_free_pivot_within_the_levels_count(int maxWheels, int wheelsBefore, double x, double y, bool placed)
        {
            // Rows one and two put a wheel on _right from releases at (40, -40) and (70, -10); the
            // last three place none: with a limit of 1 already used, with a release at (-40, -40)
            // after a wheel went onto the left pivot, and with a release at (200, 200).
            _levels.MaxWheelCount = maxWheels;
            if (wheelsBefore > 0) PlaceWheel(_left.Position);
            Assert.Equal(wheelsBefore, _repository.WheelCount);

            PlaceWheel(V(x, y));

            Assert.Equal(wheelsBefore + (placed ? 1 : 0), _repository.WheelCount);
            Assert.Equal(placed, _repository.Wheels.Any(w => w.Pivot == _right));
            Assert.DoesNotContain(_repository.Components, c => c.IsTemporary);
        }

        [Theory]
        [InlineData(40, -40, typeof(Pivot))]
        [InlineData(40, -80, typeof(Wheel))]
        [InlineData(0, -42, typeof(SteelBar))]
        [InlineData(0, 30, typeof(Marvin))]
        [InlineData(300, 0, null)]
        public void The_outermost_component_at_a_point_is_picked(double x, double y, System.Type expected)
        {
            // After a steel bar between Marvin's pivots and a wheel on the right one, the pivot at
            // (40, -40) is expected over its wheel, then the wheel at (40, -80), the bar at (0,
            // -42), Marvin at (0, 30), and nothing at (300, 0).
            Press(_left.Position, _right.Position);
            PlaceWheel(_right.Position);

            Assert.Equal(expected, _solver.GetOutermostComponentInPosition(V(x, y))?.GetType());
        }

        [Fact]
        public void Removing_a_pivot_removes_its_bars_and_wheel_but_Marvin_and_his_pivots_stay()
        {
            Press(_left.Position, V(-40, -200));
            var pivot = _repository.Pivots.Last();
            Press(_right.Position, pivot.Position);
            Press(pivot.Position, V(-200, -200));
            PlaceWheel(pivot.Position);
            PlaceWheel(_right.Position);
            Press(pivot.Position);
            var removed = new List<BuildComponent>();
            _repository.ComponentRemoved += (s, e) => removed.Add(e.Component);
            _selection.RemoveSelected();

            // The five removals are the pivot, its three bars and its wheel, so the far pivot made
            // at (-200, -200) is not removed and the wheel on _right stays; removing Marvin or his
            // pivot afterwards raises nothing.
            Assert.Equal(5, removed.Count);
            Assert.Contains(pivot, removed);
            Assert.Null(_selection.Selected);
            Assert.Empty(_repository.Bars);
            Assert.Same(_right, Assert.Single(_repository.Wheels).Pivot);

            _repository.RemoveComponent(_left);
            _repository.RemoveComponent(_repository.Marvin);
            Assert.Equal(5, removed.Count);
            Assert.Contains(_left, _repository.Pivots);
        }
    }
}
