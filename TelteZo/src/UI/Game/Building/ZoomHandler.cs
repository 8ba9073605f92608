/*
 * Moves the build camera by pinch, scroll wheel, drag and double click, all read in LateUpdate.
 * Zoom input only changes _targetFov, which is clamped to 4–10 and approached smoothly each frame.
 * Dragging keeps the ground point under the pointer in place, and the position is clamped so the
 * visible area stays within XMin..XMax and YMin..YMax. Both size helpers measure against the z = 0
 * plane. IsNotZoomed reports whether the target field of view is at its maximum.
 */
using System;
using UnityEngine;

namespace TelteZo.UI.Game.Building
{
    public class ZoomHandler : MonoBehaviour
    {
        private const float MinFOV = 4f;
        private const float MaxFOV = 10f;

        public float XMin = -4.625f;
        public float XMax = 4.625f;
        public float YMin = -2.25f;
        public float YMax = 2.25f;
        
        private float _targetFov;
        private Camera _cam;

        private bool _isDragging;
        private Vector3 _dragOrigin;

        private Vector3 _dragDifference;

        /// <summary>
        /// Set to -1 when no click is pending, and to 0.3 after a click. A second press before it
        /// counts down to zero is a double click.
        /// </summary>
        private float _doubleClickTimer = - 1f;

        public bool IsNotZoomed
        {
            get
            {
                // Exact comparison is reliable because Mathf.Clamp returns MaxFOV itself whenever
                // the target reaches or passes it.
                return _targetFov == MaxFOV;
            }
        }

        void Start()
        {
            _cam = GetComponent<Camera>();
            _targetFov = _cam.fieldOfView;
        }
        
        /// <summary>
        /// Visible height at the z = 0 plane, measured along the ray through the viewport centre:
        /// 2·d·tan(fov/2). For example, d = 10 and fov = 10° give about 1.75. It returns 0 when the
        /// ray misses the plane.
        /// </summary>
        private float CameraFrustumHeight
        {
            get
            {
                Ray ray = _cam.ScreenPointToRay(_cam.ViewportToScreenPoint(new Vector3(0.5f, 0.5f, 0)));
                Plane plane = new Plane(Vector3.back, Vector3.zero);
                float distance = 0;
                if (plane.Raycast(ray, out distance))
                {
                    return 2f * distance * Mathf.Tan(_cam.fieldOfView * 0.5f * Mathf.Deg2Rad);
                }
                return 0;
            }
        }
        
        private float CameraFrustumWidth
        {
            get
            {
                return CameraFrustumHeight * _cam.aspect;
            }
        }

        /// <summary>
        /// Uses the first touch when any finger is down, so touch and mouse share one pointer.
        /// </summary>
        private Vector3 MousePosition
        {
            get
            {
                if (Input.touchCount > 0)
                {
                    return Input.GetTouch(0).position;
                } 
                else
                {
                    return Input.mousePosition;
                }
            }
        }
        
        /// <summary>
        /// Projects a screen point, or by default the pointer, onto the z = 0 plane. It returns
        /// Vector3.zero if the ray misses.
        /// </summary>
        public Vector3 CameraGroundPoint(Vector3? position = null)
        {
            Ray ray = _cam.ScreenPointToRay(position != null ? position.Value : MousePosition);
            Plane plane = new Plane(Vector3.back, Vector3.zero);
            float distance = 0;
            if (plane.Raycast(ray, out distance))
            {
                return ray.GetPoint(distance);
            }
            return Vector3.zero;
        }

        void LateUpdate()
        {
            if (Input.touchCount == 2)
            {
                if (Input.GetTouch(0).phase == TouchPhase.Moved
                    || Input.GetTouch(1).phase == TouchPhase.Moved)
                {
                    Touch t1 = Input.GetTouch(0);
                    Touch t2 = Input.GetTouch(1);
                    
                    Vector2 t1_prevPos = t1.position - t1.deltaPosition;
                    Vector2 t2_prevPos = t2.position - t2.deltaPosition;
                    
                    float prevMagnitude = (t1_prevPos - t2_prevPos).magnitude;
                    float currentMagnitude = (t1.position - t2.position).magnitude;
                    // A positive difference means the fingers moved together, which widens the
                    // field of view. For example, fingers spreading by 50 px give -50 × 0.02 =
                    // -1°, which zooms in.
                    float difference = prevMagnitude - currentMagnitude;
                    
                    _targetFov += difference * 0.02f;
                }    
            }
            if (Input.GetAxis("Mouse ScrollWheel") < 0) // backwards
            {
                _targetFov += 2f;
            }
            else if (Input.GetAxis("Mouse ScrollWheel") > 0) // forwards
            {
                _targetFov -= 2f;
            }

            _targetFov = Mathf.Clamp(_targetFov, MinFOV, MaxFOV);
            // Moves 15·deltaTime of the remaining gap each frame, which is a quarter of it at 60
            // fps.
            _cam.fieldOfView = Mathf.Lerp(_cam.fieldOfView, _targetFov, 15f * Time.deltaTime);
            
            // Dragging
            if (Input.GetMouseButtonDown(0) && !_isDragging)
            {
                _isDragging = true;
                _dragOrigin = CameraGroundPoint();
            }
            if (Input.GetMouseButton(0))
            {
                // The pointer's ground point relative to the camera. Subtracting it from the
                // origin gives the camera position that keeps the grabbed point under the pointer.
                _dragDifference = CameraGroundPoint() - _cam.transform.position;
            }
            else
            {
                _isDragging = false;
            }

            Vector3 newPosition = _cam.transform.position;
            Vector3 desiredPosition = newPosition;
            
            // Double click
            if (Input.GetMouseButtonDown(0))
            {
                // On a double click, dragging stops and both zoom and position snap back to full
                // view at the origin.
                if (_doubleClickTimer != -1)
                {
                    _isDragging = false;
                    _targetFov = MaxFOV;
                    desiredPosition = new Vector3(0, 0, _cam.transform.position.z);
                    newPosition = desiredPosition;
                }
                _doubleClickTimer = 0.3f;
            }

            if (_doubleClickTimer != -1)
            {
                _doubleClickTimer -= Time.deltaTime;
                if (_doubleClickTimer <= 0) _doubleClickTimer = -1;
            }

            // Calculate camera position
            if (_isDragging)
            {
                // The z of the drag result is discarded later, because only x and y reach the
                // final Lerp.
                desiredPosition = _dragOrigin - _dragDifference;
            }
            
            // Clamp
            desiredPosition = new Vector3(
                Mathf.Clamp(desiredPosition.x, XMin + CameraFrustumWidth / 2f, XMax - CameraFrustumWidth / 2f),
                Mathf.Clamp(desiredPosition.y, YMin + CameraFrustumHeight / 2f, YMax - CameraFrustumHeight / 2f),
                desiredPosition.z
            );
            
            // Apply camera position
            newPosition = Vector3.Lerp(newPosition, new Vector3(desiredPosition.x, desiredPosition.y, newPosition.z), 20f * Time.deltaTime);
            // Clamp bounds shrink with the visible area. For example, a frustum 4 units wide
            // limits x to -2.625..2.625. The result then moves 20·deltaTime toward the target each
            // frame.
            _cam.transform.position = newPosition;
        }
    }
}
