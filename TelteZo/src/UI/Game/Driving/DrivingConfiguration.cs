/*
 * Hands fixed driving parameters to the driving code through IDrivingConfiguration. Each getter
 * returns its inspector field unchanged. IsEnabled reports OverrideLevels, which tells the caller
 * whether to use this object's protection, torque, grip and stiffness.
 */
namespace TelteZo.UI.Game.Driving
{
	using App.Game.Driving.Configuration;
	using UnityEngine;

	/// <summary>
	/// Inspector-set driving tuning. With OverrideLevels on, protection, torque, grip and spring
	/// stiffness are taken from here instead of the player's component levels.
	/// </summary>
	public class DrivingConfiguration : MonoBehaviour, IDrivingConfiguration
	{
		public bool OverrideLevels;

		[Header("Taken always")]
		public float DamageFactor = 0.02f;
		public float MaxVelocity = 800f;
		public float SpringDampingRatio = 0.3f;
		public float Drag = 0.1f;
		public float WheelAngularDrag = 0.05f;
		public float MotorFreeSpinFrictionTorque = 5f;

		[Header("Taken with OverrideLevels")]
		public float Protection = 0.04f;
		public float Torque = 1f;
		public float Grip = 0.2f;
		public float SpringStiffness = 7f;

		/// <summary>
		/// The override group's getters return their fields whether this is on or off, so the
		/// choice between them and the levels rests with the caller checking IsEnabled.
		/// </summary>
		public bool IsEnabled
		{
			get { return OverrideLevels; }
		}

		public float GetDamageFactor() { return DamageFactor; }

		public float GetProtection() { return Protection; }

		public float GetTorque() { return Torque; }

		public float GetMaxVelocity() { return MaxVelocity; }

		public float GetGrip() { return Grip; }

		public float GetSpringStiffness() { return SpringStiffness; }

		public float GetSpringDampingRatio() { return SpringDampingRatio; }

		public float GetDrag() { return Drag; }

		public float GetWheelAngularDrag() { return WheelAngularDrag; }

		public float GetMotorFreeSpinFrictionTorque() { return MotorFreeSpinFrictionTorque; }
	}
}
