/*
 * Raises a single GoalTriggered event that carries no data beyond its sender.
 */
namespace TelteZo.App.Game.Driving.Finishing
{
    using System;

    public interface IGoalDetector
    {
        event EventHandler GoalTriggered;
    }
}
