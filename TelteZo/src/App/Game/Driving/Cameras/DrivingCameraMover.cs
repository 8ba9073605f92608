using TelteZo.App.Shared.UnityInterfaces;
using UnityEngine;

namespace TelteZo.App.Game.Driving.Cameras
{
    /// <summary>
    /// Keeps the driving camera on the followed transform (Marvin of the driven rover), a little
    /// ahead of him, easing towards him so bumps do not shake the view.
    /// </summary>
    public class DrivingCameraMover : ILateUpdatable
    {
        private const float LookAhead = 2f;
        private const float Sharpness = 5f;

        private readonly Camera _drivingCamera;
        private Transform _target;

        public DrivingCameraMover(Camera drivingCamera)
        {
            _drivingCamera = drivingCamera;
        }

        /// <summary>
        /// Jumps to the target at once; later frames ease after it.
        /// </summary>
        public void Follow(Transform target)
        {
            _target = target;
            _drivingCamera.transform.position = GetTargetPosition();
        }

        public void StopFollowing()
        {
            _target = null;
        }

        public void LateUpdate()
        {
            if (_target == null) return;

            var cameraTransform = _drivingCamera.transform;
            cameraTransform.position = Vector3.Lerp(cameraTransform.position, GetTargetPosition(), Sharpness * Time.deltaTime);
        }

        private Vector3 GetTargetPosition()
        {
            var position = _target.position;
            // The camera keeps its own depth, so it stays in front of the stage.
            return new Vector3(position.x + LookAhead, position.y, _drivingCamera.transform.position.z);
        }
    }
}
