// Stand-in for Unity's Rigidbody: a body moved by the physics step.
namespace UnityEngine
{
    public class Rigidbody : Component
    {
        public float mass = 1.0f;
        public bool useGravity = true;
        public Vector3 velocity;
    }

    public class Collision
    {
        public GameObject gameObject;
        public Rigidbody rigidbody;
        public Collider collider;
    }

    public struct RaycastHit
    {
        public Collider collider;
        public Vector3 point;
        public float distance;
        public Vector2 textureCoord;
        /// <summary>
        /// Gives the collider's transform even when a rigidbody is attached; Unity gives the
        /// rigidbody's transform then.
        /// </summary>
        public Transform transform { get { return collider != null ? collider.transform : null; } }
        public Rigidbody rigidbody { get { return collider != null ? collider.AttachedRigidbody() : null; } }
    }
}
