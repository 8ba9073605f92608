/*
 * Both public methods go through one setter, so the two flags are always written together as
 * opposites; before the first switch the cameras keep whatever state the scene gave them.
 */
using UnityEngine;

namespace TelteZo.App.Game.Driving.Cameras
{
    /// <summary>
    /// Exactly one of the building and driving cameras is enabled at a time.
    /// </summary>
    public class CameraSwitcher
    {
        private readonly Camera _buildingCamera;
        private readonly Camera _drivingCamera;

        public CameraSwitcher(Camera buildingCamera, Camera drivingCamera)
        {
            _buildingCamera = buildingCamera;
            _drivingCamera = drivingCamera;
        }

        public void SwitchToBuildingCamera()
        {
            SetDrivingCameraEnabled(false);
        }

        public void SwitchToDrivingCamera()
        {
            SetDrivingCameraEnabled(true);
        }

        private void SetDrivingCameraEnabled(bool driving)
        {
            // For example, SwitchToDrivingCamera passes true, which turns the building camera off
            // and the driving camera on.
            _buildingCamera.enabled = !driving;
            _drivingCamera.enabled = driving;
        }
    }
}
