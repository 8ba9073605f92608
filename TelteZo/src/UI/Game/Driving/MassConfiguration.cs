/*
 * Exposes four mass settings entered on the component through the read-only IMassConfiguration
 * properties, each of which returns its matching public field unchanged.
 */
namespace TelteZo.UI.Game.Driving
{
	using TelteZo.App.Game.Driving.Configuration;
	using UnityEngine;

	public class MassConfiguration : MonoBehaviour, IMassConfiguration
	{
		public double MarvinMass;

		public double PivotMass;

		public double WheelMass;

		public double SteelMassPerUnit;

		public double MarvinMassValue
		{
			get { return MarvinMass; }
		}

		public double PivotMassValue
		{
			get { return PivotMass; }
		}

		public double WheelMassValue
		{
			get { return WheelMass; }
		}

		public double SteelMassPerUnitValue
		{
			get { return SteelMassPerUnit; }
		}
	}
}
