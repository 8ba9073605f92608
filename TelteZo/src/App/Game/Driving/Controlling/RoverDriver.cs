using System.Collections.Generic;
using System.Linq;
using TelteZo.App.Game.Common.Shared.Inputs;
using TelteZo.App.Game.Driving.Configuration;
using TelteZo.App.Game.Driving.UI;
using TelteZo.App.Shared.UnityInterfaces;
using TelteZo.CoreObjects.Players;
using UnityEngine;

namespace TelteZo.App.Game.Driving.Controlling
{
    /// <summary>
    /// Drives the rover through the motors of its wheels: every HingeJoint2D of the driven rover is
    /// a wheel's joint. A press on the right half of the screen accelerates forwards, on the left
    /// half backwards; without a press the motors only brake with their free-spin friction.
    /// Grip, torque, spring stiffness and protection come from the player's component levels
    /// unless the driving configuration is enabled, which then overrides them.
    /// </summary>
    public class RoverDriver : IFixedUpdatable
    {
        private readonly ComponentLevels _componentLevels;
        private readonly IDrivingConfiguration _drivingConfiguration;
        private readonly IMotorSoundHandler _motorSoundHandler;
        private readonly IDrivingUI _drivingUI;
        private readonly InputProvider _inputProvider;

        private List<HingeJoint2D> _wheelJoints = new List<HingeJoint2D>();
        private List<Rigidbody2D> _bodies = new List<Rigidbody2D>();
        private bool _isDriving;
        private int _direction;

        public RoverDriver(ComponentLevels componentLevels, IDrivingConfiguration drivingConfiguration, IMotorSoundHandler motorSoundHandler, IDrivingUI drivingUI, InputProvider inputProvider)
        {
            _componentLevels = componentLevels;
            _drivingConfiguration = drivingConfiguration;
            _motorSoundHandler = motorSoundHandler;
            _drivingUI = drivingUI;
            _inputProvider = inputProvider;
        }

        /// <summary>
        /// Holds the rover still until StartDriving and tunes its bodies, wheels and springs.
        /// </summary>
        public void Prepare(GameObject rover)
        {
            _wheelJoints = rover.GetComponentsInChildren<HingeJoint2D>().ToList();
            _bodies = rover.GetComponentsInChildren<Rigidbody2D>().ToList();
            foreach (var body in _bodies)
            {
                body.isKinematic = true;
                body.drag = _drivingConfiguration.GetDrag();
            }

            var wheelMaterial = new PhysicsMaterial2D { friction = _drivingConfiguration.IsEnabled ? _drivingConfiguration.GetGrip() : _componentLevels.WheelGrip };
            foreach (var wheel in _wheelJoints.Select(j => j.gameObject))
            {
                wheel.GetComponent<Rigidbody2D>().angularDrag = _drivingConfiguration.GetWheelAngularDrag();
                foreach (var wheelCollider in wheel.GetComponents<Collider2D>())
                {
                    wheelCollider.sharedMaterial = wheelMaterial;
                }
            }

            var stiffness = _drivingConfiguration.IsEnabled ? _drivingConfiguration.GetSpringStiffness() : _componentLevels.MaxSpringStiffness;
            foreach (var spring in rover.GetComponentsInChildren<SpringJoint2D>())
            {
                spring.frequency = stiffness;
                spring.dampingRatio = _drivingConfiguration.GetSpringDampingRatio();
            }
        }

        public void StartDriving()
        {
            _bodies.ForEach(b => b.isKinematic = false);
            _direction = 0;
            _isDriving = true;
            SetMotors();
            _motorSoundHandler.StartMotorSounds(_wheelJoints);
        }

        public void StopDriving()
        {
            if (!_isDriving) return;

            _isDriving = false;
            _wheelJoints.ForEach(j => j.useMotor = false);
            _motorSoundHandler.StopMotorSounds();
            SetDirection(0);
        }

        public void FixedUpdate()
        {
            if (!_isDriving) return;

            var direction = ReadDirection();
            if (direction != _direction)
            {
                SetDirection(direction);
                SetMotors();
            }
        }

        private void SetDirection(int direction)
        {
            _direction = direction;
            _drivingUI.SetAcceleratingDirection(direction);
        }

        /// <summary>
        /// The total torque is shared by the wheels. A negative motor speed turns a wheel clockwise,
        /// which rolls the rover to the right (forwards).
        /// </summary>
        private void SetMotors()
        {
            var totalTorque = _drivingConfiguration.IsEnabled ? _drivingConfiguration.GetTorque() : _componentLevels.MotorTotalTorque;
            foreach (var joint in _wheelJoints)
            {
                joint.useMotor = true;
                joint.motor = new JointMotor2D
                {
                    motorSpeed = -_direction * _drivingConfiguration.GetMaxVelocity(),
                    maxMotorTorque = _direction == 0 ? _drivingConfiguration.GetMotorFreeSpinFrictionTorque() : totalTorque / _wheelJoints.Count
                };
            }
        }

        private int ReadDirection()
        {
            if (!_inputProvider.IsInputDown()) return 0;

            return _inputProvider.GetInputPosition().x >= Screen.width / 2f ? 1 : -1;
        }
    }
}
