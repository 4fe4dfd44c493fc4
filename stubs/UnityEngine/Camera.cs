// Stand-in for Unity's Camera: orthographic and perspective projection between screen and world.
using System;

namespace UnityEngine
{
    /// <summary>
    /// This stub holds the camera settings and does only the math between screen and world; unlike
    /// Unity's Camera, it draws nothing.
    /// </summary>
    public class Camera : Behaviour
    {
        public bool orthographic;
        public float orthographicSize = 5f;
        public float fieldOfView = 60f;
        public float nearClipPlane = 0.3f;
        public float farClipPlane = 1000f;
        public float depth;
        public int cullingMask = -1;
        public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
        public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0f);
        public RenderTexture targetTexture;
        public Rect rect = new Rect(0, 0, 1, 1);
        [SerializeField] private float m_Aspect = -1f;

        // The first enabled camera on an active object tagged "MainCamera".
        public static Camera main
        {
            get
            {
                foreach (Camera c in Engine.ActiveComponents<Camera>())
                    if (c.enabled && c.gameObject.CompareTag("MainCamera")) return c;
                return null;
            }
        }

        public float fov { get { return fieldOfView; } set { fieldOfView = value; } }

        // Width over height of the viewport unless set.
        public float aspect
        {
            get
            {
                if (m_Aspect > 0) return m_Aspect;
                Rect p = pixelRect;
                return p.height > 0 ? p.width / p.height : 1f;
            }
            set { m_Aspect = value; }
        }

        public Rect pixelRect
        {
            get
            {
                float w = targetTexture != null ? targetTexture.width : Screen.width;
                float h = targetTexture != null ? targetTexture.height : Screen.height;
                return new Rect(rect.x * w, rect.y * h, rect.width * w, rect.height * h);
            }
        }

        // Camera-space point (x right, y up, z forward) at depth z for a screen point.
        private Vector3 ScreenToCamera(Vector3 p, float z)
        {
            Rect r = pixelRect;
            float nx = r.width > 0 ? (p.x - r.x) / r.width * 2f - 1f : 0f;
            float ny = r.height > 0 ? (p.y - r.y) / r.height * 2f - 1f : 0f;
            float halfH = orthographic ? orthographicSize : (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * z;
            return new Vector3(nx * halfH * aspect, ny * halfH, z);
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            Transform t = transform;
            Quaternion rot = t.rotation;
            if (orthographic)
                return new Ray(t.position + rot * ScreenToCamera(position, nearClipPlane), rot * Vector3.forward);
            Vector3 local = ScreenToCamera(position, nearClipPlane);
            return new Ray(t.position + rot * local, rot * local);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return transform.position + transform.rotation * ScreenToCamera(position, position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float halfH = orthographic ? orthographicSize : (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * local.z;
            float halfW = halfH * aspect;
            Rect r = pixelRect;
            float nx = halfW != 0 ? local.x / halfW : 0f;
            float ny = halfH != 0 ? local.y / halfH : 0f;
            return new Vector3(r.x + (nx + 1f) * 0.5f * r.width, r.y + (ny + 1f) * 0.5f * r.height, local.z);
        }
    }
}
