/*
 * Starts motor sounds for a given list of motored 2D hinge joints, and stops them.
 */
namespace TelteZo.App.Game.Driving.Controlling
{
    using System.Collections.Generic;
    using UnityEngine;

    public interface IMotorSoundHandler
    {
        void StartMotorSounds(List<HingeJoint2D> motoredJoints);
        void StopMotorSounds();
    }
}
