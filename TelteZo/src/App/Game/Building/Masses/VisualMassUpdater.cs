/*
 * Each frame it recomputes the rover's mass from the parts in the repository and the values in the
 * mass configuration. It rounds the mass to an integer and pushes it to the building UI only when
 * it differs from the value shown last.
 */
using System;
using System.Linq;
using TelteZo.App.Game.Building.UI;
using TelteZo.App.Game.Driving.Configuration;
using TelteZo.App.Shared.UnityInterfaces;
using TelteZo.Domain.Game.Building.Repositories;

namespace TelteZo.App.Game.Building.Masses
{
    /// <summary>
    /// Shows the rover's mass each frame it changes: Marvin, pivots and wheels by the piece, bars
    /// by their length.
    /// </summary>
    public class VisualMassUpdater : IUpdatable
    {
        private readonly BuildComponentRepository _repository;
        private readonly IMassConfiguration _massConfiguration;
        private readonly IBuildingUI _buildingUI;
        private int? _shownMass;

        public VisualMassUpdater(BuildComponentRepository repository, IMassConfiguration massConfiguration, IBuildingUI buildingUI)
        {
            _repository = repository;
            _massConfiguration = massConfiguration;
            _buildingUI = buildingUI;
        }

        private double Mass
        {
            get
            {
                // Example: Marvin at 10, two pivots at 1, four wheels at 2 and bars summing 3.5
                // units at 2 per unit give 10 + 2 + 8 + 7 = 27.
                return (_repository.Marvin == null ? 0 : _massConfiguration.MarvinMassValue)
                    + _repository.Pivots.Count() * _massConfiguration.PivotMassValue
                    + _repository.WheelCount * _massConfiguration.WheelMassValue
                    + _repository.Bars.Sum(b => b.Length) * _massConfiguration.SteelMassPerUnitValue;
            }
        }

        public void Update()
        {
            var mass = (int)Math.Round(Mass);
            // The shown value starts as null, so the first Update always sets the UI, even for a
            // mass of zero.
            if (mass == _shownMass) return;
            _shownMass = mass;
            _buildingUI.SetMass(mass);
        }
    }
}
