/*
 * Exposes a single read-only float scale factor for build components.
 */
namespace TelteZo.App.Game.Building.Creating
{
    public interface IBuildComponentScaleProvider
    {
        float ScaleFactorOfComponents { get; }
    }
}
