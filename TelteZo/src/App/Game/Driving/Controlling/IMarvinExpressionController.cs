/*
 * Controls Marvin's expression: a health value plus damaged and destroyed face switches.
 */
namespace TelteZo.App.Game.Driving.Controlling
{
    public interface IMarvinExpressionController
    {
        void SetCurrentHealth(float health);
        void ShowDamagedFace();
        void ShowDestroyedFace();
    }
}
