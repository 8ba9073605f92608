/*
 * Reports build-area input as a domain Vector relative to that area, and whether input is down.
 */
namespace TelteZo.App.Game.Building.Inputs
{
    using TelteZo.Domain.Game.Maths;

    public interface IBuildAreaInputProvider
    {
        Vector GetBuildAreaRelativeInput();
        bool IsInputDown();
    }
}
