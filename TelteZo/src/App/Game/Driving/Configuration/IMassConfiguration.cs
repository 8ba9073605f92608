/*
 * Read-only mass values, as doubles, for Marvin, pivots, wheels and steel per unit.
 */
namespace TelteZo.App.Game.Driving.Configuration
{
    public interface IMassConfiguration
    {
        double MarvinMassValue { get; }
        double PivotMassValue { get; }
        double WheelMassValue { get; }
        double SteelMassPerUnitValue { get; }
    }
}
