// Stand-in for Unity's colliders (UnityEngine.Collider and its shapes).
namespace UnityEngine
{
    public class Collider : Component
    {
        private static int lastId;
        private int id;

        /// <summary>
        /// Bounds here, for every shape below, ignore enabled, whereas Unity gives an empty box for
        /// a disabled collider.
        /// </summary>
        public bool enabled = true;
        public bool isTrigger;

        // World axis-aligned bounds: the local box through the transform.
        public virtual Bounds bounds { get { return transform.TransformBounds(LocalBounds()); } }

        internal virtual Bounds LocalBounds()
        {
            return new Bounds(Vector3.zero, Vector3.zero);
        }

        // A stable number per collider, for keeping contacts between frames.
        internal int Id
        {
            get
            {
                if (id == 0)
                    id = ++lastId;
                return id;
            }
        }

        // The Rigidbody on this object or a parent; a collider without one is static.
        internal Rigidbody AttachedRigidbody()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                Rigidbody body = t.GetComponent<Rigidbody>();
                if (body != null)
                    return body;
            }
            return null;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
        public Vector3 extents { get { return size * 0.5f; } }

        internal override Bounds LocalBounds()
        {
            return new Bounds(center, size);
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;

        internal Vector3 WorldCenter { get { return transform.TransformPoint(center); } }

        internal float WorldRadius
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z)));
            }
        }

        public override Bounds bounds
        {
            get
            {
                float r = WorldRadius * 2;
                return new Bounds(WorldCenter, new Vector3(r, r, r));
            }
        }
    }

    public class MeshCollider : Collider
    {
        public Mesh sharedMesh;

        internal override Bounds LocalBounds()
        {
            Mesh mesh = sharedMesh;
            // When sharedMesh is null, this stub reads the MeshFilter's mesh on every call, unlike
            // Unity, which takes that mesh into sharedMesh only when the collider is added.
            if (mesh == null)
            {
                MeshFilter filter = GetComponent<MeshFilter>();
                if (filter != null)
                    mesh = filter.sharedMesh;
            }
            return mesh != null ? mesh.bounds : base.LocalBounds();
        }
    }
}
