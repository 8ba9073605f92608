/*
 * Read-only driving tuning: an IsEnabled flag plus float getters for damage, protection, torque,
 * velocity cap, grip, spring, drag and motor friction values.
 */
namespace TelteZo.App.Game.Driving.Configuration
{
    public interface IDrivingConfiguration
    {
        bool IsEnabled { get; }
        float GetDamageFactor();
        float GetProtection();
        float GetTorque();
        float GetMaxVelocity();
        float GetGrip();
        float GetSpringStiffness();
        float GetSpringDampingRatio();
        float GetDrag();
        float GetWheelAngularDrag();
        float GetMotorFreeSpinFrictionTorque();
    }
}
