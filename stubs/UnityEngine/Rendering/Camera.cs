// Stand-in for the Unity engine: Camera (projection math kept; nothing is rendered).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Works out camera matrices and point conversions from stored settings and the screen size,
    /// and renders nothing. A point goes from world to camera space, then through the projection to
    /// the viewport and to screen pixels, and the inverse steps bring it back.
    /// </summary>
    public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }

    public sealed class Camera : Behaviour
    {
        [SerializeField] private bool m_Orthographic;
        [SerializeField] private float m_OrthographicSize = 5f;
        [SerializeField] private float m_FieldOfView = 60f;
        [SerializeField] private float m_NearClipPlane = 0.3f;
        [SerializeField] private float m_FarClipPlane = 1000f;
        [SerializeField] private float m_Depth;
        [SerializeField] private Rect m_Rect = new Rect(0f, 0f, 1f, 1f);
        [SerializeField] private Color m_BackgroundColor = new Color(0.19f, 0.3f, 0.47f, 0f);
        [SerializeField] private CameraClearFlags m_ClearFlags = CameraClearFlags.Skybox;
        [SerializeField] private int m_CullingMask = -1;
        [SerializeField] private RenderTexture m_TargetTexture;

        public static Camera main
        {
            get
            {
                foreach (Object o in Engine.EnumerateObjects(typeof(Camera), false))
                {
                    Camera c = (Camera)o;
                    if (c.enabled && c.gameObject.CompareTag("MainCamera")) return c;
                }
                return null;
            }
        }

        public static Camera current { get { return null; } }
        public float depth { get { return m_Depth; } set { m_Depth = value; } }
        public Color backgroundColor { get { return m_BackgroundColor; } set { m_BackgroundColor = value; } }
        public Rect rect { get { return m_Rect; } set { m_Rect = value; } }

        public Rect pixelRect
        {
            get { return new Rect(m_Rect.x * Screen.width, m_Rect.y * Screen.height, m_Rect.width * Screen.width, m_Rect.height * Screen.height); }
            set { m_Rect = new Rect(value.x / Screen.width, value.y / Screen.height, value.width / Screen.width, value.height / Screen.height); }
        }

        public int pixelWidth { get { return (int)pixelRect.width; } }
        public int pixelHeight { get { return (int)pixelRect.height; } }
        /// <summary>
        /// The setter ignores its value, so aspect always follows pixelRect. In Unity, setting
        /// aspect overrides it until ResetAspect is called.
        /// </summary>
        public float aspect { get { return pixelHeight == 0 ? 1f : (float)pixelWidth / pixelHeight; } set { } }

        public Matrix4x4 worldToCameraMatrix
        {
            get
            {
                Matrix4x4 m = Matrix4x4.TRS(transform.position, transform.rotation, Vector3.one).inverse;
                // Camera space looks down -Z.
                m.m20 = -m.m20; m.m21 = -m.m21; m.m22 = -m.m22; m.m23 = -m.m23;
                return m;
            }
        }

        public Matrix4x4 cameraToWorldMatrix { get { return worldToCameraMatrix.inverse; } }

        public Matrix4x4 projectionMatrix
        {
            get
            {
                if (m_Orthographic)
                {
                    float h = m_OrthographicSize, w = h * aspect;
                    return Matrix4x4.Ortho(-w, w, -h, h, m_NearClipPlane, m_FarClipPlane);
                }
                float f = 1f / (float)Math.Tan(m_FieldOfView * Mathf.Deg2Rad * 0.5f);
                Matrix4x4 m = Matrix4x4.zero;
                m.m00 = f / aspect;
                m.m11 = f;
                m.m22 = -(m_FarClipPlane + m_NearClipPlane) / (m_FarClipPlane - m_NearClipPlane);
                m.m23 = -2f * m_FarClipPlane * m_NearClipPlane / (m_FarClipPlane - m_NearClipPlane);
                m.m32 = -1f;
                return m;
            }
            // Assigning a projection is ignored here, so the matrix is always rebuilt from the
            // stored settings. Unity keeps a custom projection once it is set.
            set { }
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 cam = worldToCameraMatrix.MultiplyPoint3x4(position);
            Vector4 clip = projectionMatrix * new Vector4(cam.x, cam.y, cam.z, 1f);
            float w = clip.w == 0f ? 1f : clip.w;
            return new Vector3((clip.x / w + 1f) * 0.5f, (clip.y / w + 1f) * 0.5f, -cam.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            float ndcX = position.x * 2f - 1f, ndcY = position.y * 2f - 1f;
            Vector3 camPoint;
            if (m_Orthographic)
            {
                float h = m_OrthographicSize, w = h * aspect;
                camPoint = new Vector3(ndcX * w, ndcY * h, -position.z);
            }
            else
            {
                float tan = (float)Math.Tan(m_FieldOfView * Mathf.Deg2Rad * 0.5f);
                camPoint = new Vector3(ndcX * tan * aspect * position.z, ndcY * tan * position.z, -position.z);
            }
            return cameraToWorldMatrix.MultiplyPoint3x4(camPoint);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 v = WorldToViewportPoint(position);
            return ViewportToScreenPoint(v);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position) { return ViewportToWorldPoint(ScreenToViewportPoint(position)); }

        public Vector3 ViewportToScreenPoint(Vector3 position)
        {
            Rect r = pixelRect;
            return new Vector3(r.x + position.x * r.width, r.y + position.y * r.height, position.z);
        }

        public Vector3 ScreenToViewportPoint(Vector3 position)
        {
            Rect r = pixelRect;
            return new Vector3(r.width == 0f ? 0f : (position.x - r.x) / r.width, r.height == 0f ? 0f : (position.y - r.y) / r.height, position.z);
        }

        public Ray ScreenPointToRay(Vector3 pos) { return ViewportPointToRay(ScreenToViewportPoint(pos)); }

        public Ray ViewportPointToRay(Vector3 pos)
        {
            Vector3 near = ViewportToWorldPoint(new Vector3(pos.x, pos.y, m_NearClipPlane));
            Vector3 far = ViewportToWorldPoint(new Vector3(pos.x, pos.y, m_NearClipPlane + 1f));
            return new Ray(near, far - near);
        }
        public void CopyFrom(Camera other)
        {
            if (other == null) return;
            m_Orthographic = other.m_Orthographic; m_OrthographicSize = other.m_OrthographicSize; m_FieldOfView = other.m_FieldOfView;
            m_NearClipPlane = other.m_NearClipPlane; m_FarClipPlane = other.m_FarClipPlane; m_Depth = other.m_Depth; m_Rect = other.m_Rect;
            m_BackgroundColor = other.m_BackgroundColor; m_ClearFlags = other.m_ClearFlags; m_CullingMask = other.m_CullingMask;
        }
    }

    public struct Ray
    {
        private Vector3 m_Origin;
        private Vector3 m_Direction;

        public Ray(Vector3 origin, Vector3 direction) { m_Origin = origin; m_Direction = direction.normalized; }

        public Vector3 origin { get { return m_Origin; } set { m_Origin = value; } }
        public Vector3 direction { get { return m_Direction; } set { m_Direction = value.normalized; } }
        public Vector3 GetPoint(float distance) { return m_Origin + m_Direction * distance; }
        public override string ToString() { return "Origin: " + m_Origin + ", Dir: " + m_Direction; }
    }
}
