using System;
using TelteZo.Domain.Game.Maths;

namespace TelteZo.Domain.Game.Building.Components.BaseTypes
{
    /// <summary>
    /// A part of the rover in the build area. Sizes are in the build area's units.
    /// </summary>
    public abstract class BuildComponent
    {
        public event EventHandler PositionChanged = delegate { };


        public abstract Vector Position { get; }


        /// <summary>
        /// Temporary components only follow a press; they are never counted or saved.
        /// </summary>
        public virtual bool IsTemporary => false;


        public virtual bool IsRemovable => true;


        protected void OnPositionChanged()
        {
            PositionChanged(this, EventArgs.Empty);
        }
    }
}
