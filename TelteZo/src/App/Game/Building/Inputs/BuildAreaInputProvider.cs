using TelteZo.App.Game.Common.Shared.Inputs;
using TelteZo.Domain.Game.Maths;
using UnityEngine;

namespace TelteZo.App.Game.Building.Inputs
{
    /// <summary>
    /// The pointer projected through the building camera onto the build area's plane, in the build
    /// area's local coordinates.
    /// </summary>
    public class BuildAreaInputProvider : IBuildAreaInputProvider
    {
        private readonly InputProvider _inputProvider;
        private readonly RectTransform _buildAreaTransform;
        private readonly Camera _buildingCamera;
        private Vector _lastPosition;

        public BuildAreaInputProvider(InputProvider inputProvider, RectTransform buildAreaTransform, Camera buildingCamera)
        {
            _inputProvider = inputProvider;
            _buildAreaTransform = buildAreaTransform;
            _buildingCamera = buildingCamera;
        }

        /// <summary>
        /// Keeps the last position while the ray misses the plane.
        /// </summary>
        public Vector GetBuildAreaRelativeInput()
        {
            var ray = _buildingCamera.ScreenPointToRay(_inputProvider.GetInputPosition());
            var plane = new Plane(_buildAreaTransform.forward, _buildAreaTransform.position);
            float distance;
            if (plane.Raycast(ray, out distance))
            {
                var local = _buildAreaTransform.InverseTransformPoint(ray.GetPoint(distance));
                _lastPosition = new Vector(local.x, local.y);
            }
            return _lastPosition;
        }

        public bool IsInputDown()
        {
            return _inputProvider.IsInputDown();
        }
    }
}
