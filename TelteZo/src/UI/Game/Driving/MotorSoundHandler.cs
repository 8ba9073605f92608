/*
 * Drives a looping motor sound from the first motored wheel joint. StartMotorSounds picks the
 * joint and its body, and StopMotorSounds flags the motor off. Each frame, Update eases the
 * AudioSource volume toward a target chosen by Drive. It eases the pitch toward a value set by how
 * close the wheel's spin is to the motor's speed.
 */
namespace TelteZo.UI.Game.Driving
{
	using System.Collections.Generic;
	using System.Linq;
	using App.Game.Driving.Controlling;
	using UnityEngine;

	public class MotorSoundHandler : MonoBehaviour, IMotorSoundHandler
	{
		[Header("Motor Sound Settings")]
		[Range(0.0f, 1.0f)]
		public float MaxMotorVolume = 0.3f;

		[Range(0.1f, 30.0f)]
		public float MotorVolumeAcceleration = 5.0f;

		[Range(0.1f, 30.0f)]
		public float MotorVolumeDeceleration = 4.0f;

		[Range(-3.0f, 3.0f)]
		public float MotorSoundPitchRangeMin = 0.7f;

		[Range(-3.0f, 3.0f)]
		public float MotorSoundPitchRangeMax = 1.4f;

		[Range(0.1f, 30.0f)]
		public float MotorSoundPitchAcceleration = 3.0f;

		[Range(0.1f, 30.0f)]
		public float MotorSoundPitchDeceleration = 5.0f;

		private bool _motorStopped;
		private HingeJoint2D _wheelMotoredJoint;
		private Rigidbody2D _wheelRigidbody;

		public bool Drive
		{
			get { return _wheelMotoredJoint != null && _wheelMotoredJoint.motor.motorSpeed != 0.0f && !_motorStopped; }
		}

		private void Update()
		{
			// InverseLerp clamps to 0..1: with motorSpeed 300 and angularVelocity -150 the ratio
			// is 0.5, and with no joint or body it is 0.
			var angularVelocityRatio = _wheelMotoredJoint != null && _wheelRigidbody != null ? Mathf.InverseLerp(0, -_wheelMotoredJoint.motor.motorSpeed, _wheelRigidbody.angularVelocity) : 0.0f;
			var audioSource = GetComponent<AudioSource>();

			// volume
			audioSource.volume = Mathf.Lerp(audioSource.volume, Drive ? MaxMotorVolume : 0.0f, (Drive ? MotorVolumeAcceleration : MotorVolumeDeceleration) * Time.deltaTime);

			// pitch
			var motorPitch = Mathf.Lerp(MotorSoundPitchRangeMin, MotorSoundPitchRangeMax, angularVelocityRatio);
			
			// Using rate times deltaTime as the Lerp factor gives smoothing scaled by frame time;
			// a factor above 1 is clamped, which snaps straight to the target.
			audioSource.pitch = Mathf.Lerp(audioSource.pitch, motorPitch, (Drive ? MotorSoundPitchAcceleration : MotorSoundPitchDeceleration) * Time.deltaTime);
		}

		public void StartMotorSounds(List<HingeJoint2D> motoredJoints)
		{
			_motorStopped = false;
			_wheelMotoredJoint = motoredJoints.FirstOrDefault();
			if (_wheelMotoredJoint != null)
			{
				_wheelRigidbody = _wheelMotoredJoint.GetComponent<Rigidbody2D>();
			}
		}

		public void StopMotorSounds()
		{
			_motorStopped = true;
		}
	}
}
