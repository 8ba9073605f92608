/*
 * Declares a build component collider's contract: trigger-enter and trigger-exit events carrying
 * collision-change data, and a read-write IsActive flag.
 */
namespace TelteZo.App.Game.Building.ComponentDetection
{
    using System;
    using TelteZo.App.Game.Building.Collisions;

    public interface IBuildComponentColliderBehavior
    {
        event EventHandler<BuildComponentCollisionChangedEventArgs> TriggerEnter;
        event EventHandler<BuildComponentCollisionChangedEventArgs> TriggerExit;
        bool IsActive { get; set; }
    }
}
