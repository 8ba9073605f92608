using System;
using System.Collections.Generic;
using TelteZo.App.Game.Driving.Configuration;
using TelteZo.App.Game.Driving.Controlling;
using TelteZo.App.Shared.UnityInterfaces;
using TelteZo.CoreObjects.Players;
using UnityEngine;

namespace TelteZo.App.Game.Driving.Damage
{
    /// <summary>
    /// Health of the driven rover, from 1 down to 0. Every hit on Marvin by something outside the
    /// rover costs its impact speed times the damage factor, less the protection share.
    /// Hits are collected as the physics reports them and applied in the next fixed step.
    /// </summary>
    public class DamageCalculator : IFixedUpdatable
    {
        private readonly ComponentLevels _componentLevels;
        private readonly IDrivingConfiguration _drivingConfiguration;
        private readonly List<float> _pendingImpacts = new List<float>();

        private GameObject _rover;
        private IMarvinExpressionController _expressionController;
        private bool _isActive;

        public DamageCalculator(ComponentLevels componentLevels, IDrivingConfiguration drivingConfiguration)
        {
            _componentLevels = componentLevels;
            _drivingConfiguration = drivingConfiguration;
        }

        public event EventHandler RoverDestroyed = delegate { };

        public double Health { get; private set; } = 1;

        /// <summary>
        /// Full health for the rover about to drive; Marvin is the object with the expression
        /// controller.
        /// </summary>
        public void Prepare(GameObject rover)
        {
            _rover = rover;
            Health = 1;
            _pendingImpacts.Clear();
            _expressionController = rover.GetComponentInChildren<IMarvinExpressionController>();
            ((Component)_expressionController).gameObject.AddComponent<HitReporter>().Hit += OnHit;
            _expressionController.SetCurrentHealth((float)Health);
        }

        public void StartCounting()
        {
            _isActive = true;
        }

        public void StopCounting()
        {
            _isActive = false;
        }

        private double GetDamageOfImpact(float impactSpeed)
        {
            var protection = _drivingConfiguration.IsEnabled ? _drivingConfiguration.GetProtection() : _componentLevels.DamageProtection;
            return impactSpeed * _drivingConfiguration.GetDamageFactor() * (1 - Mathf.Clamp01(protection));
        }

        public void FixedUpdate()
        {
            if (!_isActive || _pendingImpacts.Count == 0) return;

            foreach (var impact in _pendingImpacts)
            {
                Health = Math.Max(0, Health - GetDamageOfImpact(impact));
            }
            _pendingImpacts.Clear();

            _expressionController.SetCurrentHealth((float)Health);
            if (Health <= 0)
            {
                _isActive = false;
                _expressionController.ShowDestroyedFace();
                RoverDestroyed(this, EventArgs.Empty);
            }
            else
            {
                _expressionController.ShowDamagedFace();
            }
        }

        private void OnHit(Collision2D collision)
        {
            // Parts of the rover touching each other do not hurt.
            if (!_isActive || collision.transform != null && collision.transform.IsChildOf(_rover.transform)) return;

            _pendingImpacts.Add(collision.relativeVelocity.magnitude);
        }
    }
}
