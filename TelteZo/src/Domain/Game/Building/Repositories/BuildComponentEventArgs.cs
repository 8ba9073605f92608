/*
 * Carries the single build component that a repository's add or remove event concerns.
 */
using System;
using TelteZo.Domain.Game.Building.Components.BaseTypes;

namespace TelteZo.Domain.Game.Building.Repositories
{
    public class BuildComponentEventArgs : EventArgs
    {
        public BuildComponentEventArgs(BuildComponent component)
        {
            Component = component;
        }


        public BuildComponent Component { get; }
    }
}
