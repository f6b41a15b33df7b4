// Stand-in for the Unity engine (Physics, Collider, MeshCollider, BoxCollider, RaycastHit): top-down picking against collider bounds.
using System.Linq;

namespace UnityEngine
{
    public class Collider : Component
    {
        [SerializeField] private bool m_Enabled = true;

        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }

        /// <summary>World-space box of the collider.</summary>
        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
    }

    public sealed class MeshCollider : Collider
    {
        public Mesh sharedMesh;

        public override Bounds bounds
        {
            get { return sharedMesh == null ? new Bounds(transform.position, Vector3.zero) : Physics.WorldBounds(sharedMesh.bounds, transform); }
        }
    }

    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Collider collider { get; internal set; }
        public Transform transform { get { return collider != null ? collider.transform : null; } }
    }

    public static class Physics
    {
        /// <summary>Height the camera's rays start from (looking straight down).</summary>
        public const float RayHeight = 10000f;
        public const int AllLayers = -1;

        internal static Bounds WorldBounds(Bounds local, Transform t)
        {
            Vector3 min = local.min, max = local.max;
            var b = new Bounds(t.TransformPoint(min), Vector3.zero);
            for (int i = 0; i < 8; i++)
                b.Encapsulate(t.TransformPoint(new Vector3((i & 1) == 0 ? min.x : max.x, (i & 2) == 0 ? min.y : max.y, (i & 4) == 0 ? min.z : max.z)));
            return b;
        }
        /// <summary>
        /// Unity's three-argument Raycast uses the default raycast layers, which leave out the
        /// Ignore Raycast layer; this stub passes every layer.
        /// </summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) { return Raycast(ray, out hitInfo, maxDistance, AllLayers); }

        /// <summary>
        /// Top-down picking: of the active colliders whose world bounds contain the ray's x,z, the one with the
        /// highest top is hit, at (x, top, z).
        /// </summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default;
            Collider best = null;
            float bestTop = float.NegativeInfinity;
            float x = ray.origin.x, z = ray.origin.z;
            // Unlike Unity, which intersects the ray along its direction with each collider's real
            // shape, this stub ignores the direction, tests only world bounds under the origin's x
            // and z, and always reports an upward normal.
            foreach (Collider c in Engine.FindComponents(typeof(Collider), false).Cast<Collider>())
            {
                if (!c.enabled || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
                if (c is MeshCollider mc && mc.sharedMesh == null) continue;
                Bounds b = c.bounds;
                if (x < b.min.x || x > b.max.x || z < b.min.z || z > b.max.z) continue;
                float top = b.max.y;
                if (top > ray.origin.y || ray.origin.y - top > maxDistance) continue;
                if (top > bestTop)
                {
                    bestTop = top;
                    best = c;
                }
            }
            if (best == null) return false;
            hitInfo.collider = best;
            hitInfo.point = new Vector3(x, bestTop, z);
            hitInfo.normal = Vector3.up;
            hitInfo.distance = ray.origin.y - bestTop;
            return true;
        }
    }
}
