// Stand-in for the game engine (UnityEngine): Camera, Ray, Plane, BoxCollider, LayerMask and Physics.Raycast against oriented boxes.
using System;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        [SerializeField] float m_FieldOfView = 60f;
        [SerializeField] float m_NearClipPlane = 0.3f;


        public static Camera main
        {
            get
            {
                foreach (Camera c in FindObjectsOfType<Camera>())
                    if (c.enabled && c.gameObject.activeInHierarchy && c.CompareTag("MainCamera")) return c;
                return null;
            }
        }

        public Ray ScreenPointToRay(Vector3 pos)
        {
            float w = Screen.width, h = Screen.height;
            float tan = (float)Math.Tan(m_FieldOfView * Math.PI / 360.0);
            var local = new Vector3((2f * pos.x / w - 1f) * tan * w / h, (2f * pos.y / h - 1f) * tan, 1f);
            Vector3 dir = transform.rotation * local;
            return new Ray(transform.position + dir * m_NearClipPlane, dir);
        }
    }

    public struct Ray
    {
        Vector3 m_Origin, m_Direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            m_Origin = origin;
            m_Direction = direction.normalized;
        }

        public Vector3 origin { get => m_Origin; set => m_Origin = value; }
        public Vector3 direction { get => m_Direction; set => m_Direction = value.normalized; }

        public Vector3 GetPoint(float distance) => m_Origin + m_Direction * distance;
    }

    public struct Plane
    {
        Vector3 m_Normal;
        float m_Distance;

        public Plane(Vector3 inNormal, Vector3 inPoint)
        {
            m_Normal = inNormal.normalized;
            m_Distance = -Vector3.Dot(m_Normal, inPoint);
        }

        public bool Raycast(Ray ray, out float enter)
        {
            float along = Vector3.Dot(ray.direction, m_Normal);
            float toPlane = -Vector3.Dot(ray.origin, m_Normal) - m_Distance;
            if (Math.Abs(along) < 1e-6f)
            {
                enter = 0f;
                return false;
            }
            enter = toPlane / along;
            return enter > 0f;
        }
    }

    public class Collider : Component
    {
        [SerializeField] bool m_Enabled = true;

        public bool enabled { get => m_Enabled; set => m_Enabled = value; }
    }

    public class BoxCollider : Collider
    {
        [SerializeField] Vector3 m_Center = Vector3.zero;
        [SerializeField] Vector3 m_Size = Vector3.one;

        public Vector3 center { get => m_Center; set => m_Center = value; }
        public Vector3 size { get => m_Size; set => m_Size = value; }
    }

    /// <summary>
    /// Only collider and distance are filled here, unlike Unity's RaycastHit, which also gives the
    /// hit point, normal and transform.
    /// </summary>
    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public float distance { get; internal set; }
    }

    public struct LayerMask
    {
        int m_Mask;

        public int value { get => m_Mask; set => m_Mask = value; }

        public static implicit operator int(LayerMask mask) => mask.m_Mask;

        public static implicit operator LayerMask(int intVal) { return new LayerMask { m_Mask = intVal }; }
    }

    public static class Physics
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            return Cast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            return Cast(origin, direction, out RaycastHit hit, maxDistance, layerMask);
        }

        static float[] A(Vector3 v) { return new[] { v.x, v.y, v.z }; }

        // Slab test in each box's own frame; a ray starting inside a box does not hit it.
        static bool Cast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance, int layerMask)
        {
            hit = default(RaycastHit);
            if (direction.magnitude < 1e-6f) return false;
            direction = direction.normalized;
            bool found = false;
            // Only BoxCollider objects are tested, so unlike Unity a ray passes through every
            // other kind of collider.
            foreach (BoxCollider box in Object.FindObjectsOfType<BoxCollider>())
            {
                if (!box.enabled || !box.gameObject.activeInHierarchy || (layerMask & (1 << box.gameObject.layer)) == 0) continue;
                Transform t = box.transform;
                Quaternion rot = t.rotation, inv = Quaternion.Inverse(rot);
                Vector3 scale = t.lossyScale;
                float[] o = A(inv * (origin - (t.position + rot * Vector3.Scale(box.center, scale)))), d = A(inv * direction);
                float[] half = A(Vector3.Scale(box.size, scale));
                float near = float.NegativeInfinity, far = float.PositiveInfinity;
                int axis = -1;
                for (int i = 0; i < 3 && near <= far; i++)
                {
                    float h = Math.Abs(half[i]) / 2f;
                    if (Math.Abs(d[i]) < 1e-9f)
                    {
                        if (Math.Abs(o[i]) > h) near = float.PositiveInfinity;
                        continue;
                    }
                    float t1 = (-h - o[i]) / d[i], t2 = (h - o[i]) / d[i];
                    float lo = Math.Min(t1, t2), hi = Math.Max(t1, t2);
                    if (lo > near) { near = lo; axis = i; }
                    far = Math.Min(far, hi);
                }
                if (axis < 0 || near > far || near < 0f || near > maxDistance || (found && near >= hit.distance)) continue;
                hit = new RaycastHit { collider = box, distance = near };
                found = true;
            }
            return found;
        }
    }
}
