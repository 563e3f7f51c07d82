// Stand-in for Cinemachine 2.x: each frame the virtual camera and the main camera take the Follow
// position and lens size, clamped into the confiner's rectangle.
using UnityEngine;

namespace Cinemachine
{
    public struct LensSettings
    {
        public float OrthographicSize;
    }

    public class CinemachineVirtualCameraBase : MonoBehaviour { }

    public class CinemachineVirtualCamera : CinemachineVirtualCameraBase
    {
        public LensSettings m_Lens = new LensSettings { OrthographicSize = 10 };

        public Transform Follow { get; set; }

        private void LateUpdate()
        {
            var cam = Camera.main;
            if (!cam) return;
            cam.orthographicSize = m_Lens.OrthographicSize;
            var target = Follow ? Follow.position : cam.transform.position;
            var confiner = GetComponent<CinemachineConfiner>();
            if (confiner) target = confiner.Clamp(target, m_Lens.OrthographicSize);
            cam.transform.position = transform.position = new Vector3(target.x, target.y, cam.transform.position.z);
        }
    }

    /// <summary>Keeps the camera's view inside a rectangle (the bounding shape).</summary>
    public class CinemachineConfiner : MonoBehaviour
    {
        public Vector2 boundsMin = new Vector2(-50, -50);
        public Vector2 boundsMax = new Vector2(50, 50);
        private bool displaced;

        internal Vector3 Clamp(Vector3 target, float size)
        {
            float halfHeight = size, halfWidth = size * Screen.width / Screen.height;
            float x = Fit(target.x, boundsMin.x + halfWidth, boundsMax.x - halfWidth);
            float y = Fit(target.y, boundsMin.y + halfHeight, boundsMax.y - halfHeight);
            displaced = x != target.x || y != target.y;
            return new Vector3(x, y, target.z);
        }

        private static float Fit(float v, float min, float max) => min > max ? (min + max) / 2 : Mathf.Clamp(v, min, max);

        /// <summary>
        /// The vcam argument is ignored here, and the flag reflects only the last Clamp call; the
        /// real confiner reports whether the given virtual camera was displaced.
        /// </summary>
        public bool CameraWasDisplaced(CinemachineVirtualCameraBase vcam) => displaced;
    }
}
