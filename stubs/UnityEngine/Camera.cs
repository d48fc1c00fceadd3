// Stand-in for UnityEngine's Camera (the engine is not here): nothing is drawn, but the camera projects world points to
// the fixed Screen and back from its transform, in perspective (vertical fieldOfView, aspect) or orthographic
// (orthographicSize = half the view height) mode. The camera looks along its transform's forward (+z).
using System;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public bool orthographic;
        public float orthographicSize = 5f;
        public float nearClipPlane = 0.3f;
        public float farClipPlane = 1000f;
        public int cullingMask = -1;
        /// <summary>Drawing order among cameras (higher draws later); held only.</summary>
        public float depth;
        /// <summary>Normalized viewport rect on the screen.</summary>
        public Rect rect = new Rect(0f, 0f, 1f, 1f);

        float m_Aspect = -1f;

        /// <summary>Width / height of the pixel rect unless set.</summary>
        public float aspect
        {
            get { return m_Aspect > 0f ? m_Aspect : (pixelHeight > 0f ? pixelWidth / pixelHeight : 1f); }
            set { m_Aspect = value; }
        }

        public Rect pixelRect
        {
            get { return new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height); }
            set { rect = new Rect(value.x / Screen.width, value.y / Screen.height, value.width / Screen.width, value.height / Screen.height); }
        }
        public float pixelWidth { get { return rect.width * Screen.width; } }
        public float pixelHeight { get { return rect.height * Screen.height; } }

        static Camera s_Main;
        static int s_MainFrame = -1;

        /// <summary>The first enabled camera, active in the scene, on a GameObject tagged "MainCamera" (null if none).</summary>
        public static Camera main
        {
            get
            {
                if (s_MainFrame == Time.frameCount && IsMainCandidate(s_Main)) return s_Main;
                s_Main = null;
                foreach (GameObject go in Engine.AllGameObjects)
                {
                    if (go == null || !go.CompareTag("MainCamera")) continue;
                    Camera cam = go.GetComponent<Camera>();
                    if (IsMainCandidate(cam)) { s_Main = cam; break; }
                }
                s_MainFrame = Time.frameCount;
                return s_Main;
            }
        }

        static bool IsMainCandidate(Camera cam)
        {
            return cam != null && cam.enabled && cam.gameObject.activeInHierarchy && cam.gameObject.CompareTag("MainCamera");
        }

        // ---- projection ----

        /// <summary>Half the view size at distance 1 (perspective) or absolute (orthographic).</summary>
        void HalfExtents(out float halfW, out float halfH)
        {
            halfH = orthographic ? orthographicSize : (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            halfW = halfH * aspect;
        }

        /// <summary>Viewport point (0..1 over the camera's rect, z = depth along forward) of a world point.</summary>
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Transform t = transform;
            Vector3 local = Quaternion.Inverse(t.rotation) * (position - t.position);
            float halfW, halfH;
            HalfExtents(out halfW, out halfH);
            float nx, ny;
            if (orthographic)
            {
                nx = local.x / halfW;
                ny = local.y / halfH;
            }
            else
            {
                float z = Math.Abs(local.z) < 1e-7f ? (local.z < 0f ? -1e-7f : 1e-7f) : local.z;
                nx = local.x / (z * halfW);
                ny = local.y / (z * halfH);
            }
            return new Vector3((nx + 1f) * 0.5f, (ny + 1f) * 0.5f, local.z);
        }

        /// <summary>Screen pixel point (origin bottom-left, z = depth along forward) of a world point.</summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            return ViewportToScreen(WorldToViewportPoint(position));
        }

        /// <summary>World point at viewport (x, y) and distance z in front of the camera.</summary>
        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            float halfW, halfH;
            HalfExtents(out halfW, out halfH);
            float nx = position.x * 2f - 1f, ny = position.y * 2f - 1f, z = position.z;
            Vector3 local = orthographic
                ? new Vector3(nx * halfW, ny * halfH, z)
                : new Vector3(nx * halfW * z, ny * halfH * z, z);
            Transform t = transform;
            return t.position + t.rotation * local;
        }

        /// <summary>Ray from the near clip plane through the viewport point (parallel to forward when orthographic).</summary>
        public Ray ViewportPointToRay(Vector3 position)
        {
            Vector3 near = ViewportToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
            Transform t = transform;
            Vector3 dir = orthographic ? t.rotation * Vector3.forward : near - t.position;
            return new Ray(near, dir);
        }

        public Ray ScreenPointToRay(Vector3 position) { return ViewportPointToRay(ScreenToViewport(position)); }

        Vector3 ViewportToScreen(Vector3 v)
        {
            Rect r = pixelRect;
            return new Vector3(r.x + v.x * r.width, r.y + v.y * r.height, v.z);
        }

        Vector3 ScreenToViewport(Vector3 s)
        {
            Rect r = pixelRect;
            return new Vector3((s.x - r.x) / r.width, (s.y - r.y) / r.height, s.z);
        }
    }
}
