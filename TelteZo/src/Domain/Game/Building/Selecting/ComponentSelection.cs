using System;
using TelteZo.Domain.Game.Audio;
using TelteZo.Domain.Game.Building.Components.BaseTypes;
using TelteZo.Domain.Game.Building.Repositories;

namespace TelteZo.Domain.Game.Building.Selecting
{
    /// <summary>
    /// The part chosen for removal; only removable parts can be selected. A selected pivot is
    /// dragged instead of drawn from.
    /// </summary>
    public class ComponentSelection
    {
        /// <summary>
        /// A press that moves less than this is a tap.
        /// </summary>
        public const double MaxTapMovement = 20;

        readonly BuildComponentRepository _repository;
        readonly IGameAudioPlayer _gameAudioPlayer;


        public ComponentSelection(BuildComponentRepository repository, IGameAudioPlayer gameAudioPlayer)
        {
            _repository = repository;
            _gameAudioPlayer = gameAudioPlayer;
            _repository.ComponentRemoved += (sender, args) =>
            {
                if (args.Component == Selected) Select(null);
            };
        }


        public event EventHandler SelectionChanged = delegate { };


        public BuildComponent Selected { get; private set; }


        /// <summary>
        /// Null, or a part that cannot be removed, clears the selection.
        /// </summary>
        public void Select(BuildComponent component)
        {
            var selected = component != null && component.IsRemovable ? component : null;
            if (selected == Selected) return;
            Selected = selected;
            SelectionChanged(this, EventArgs.Empty);
        }


        public void RemoveSelected()
        {
            if (Selected == null) return;
            _repository.RemoveComponent(Selected);
            _gameAudioPlayer.PlayComponentRemovedSound();
        }
    }
}
