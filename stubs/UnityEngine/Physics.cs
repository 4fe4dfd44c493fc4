// Stand-in for Unity's physics (UnityEngine.Physics): ray casts against collider bounds and a plain rigid-body step.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Imitates Unity's physics. Ray casts test each enabled collider on a layer in the mask:
    /// spheres by their true shape, and any other collider by its world bounds. Simulate moves
    /// rigidbodies in eight sub-steps for each call. Only rigidbodies with an enabled, non-trigger
    /// sphere collider collide, both with each other and with static colliders taken as bounds
    /// boxes. The contact and trigger sets carry over between calls in static fields, and comparing
    /// them decides which messages to send.
    /// </summary>
    public static class Physics
    {
        private const int DefaultRaycastLayers = ~(1 << 2); // every layer but "Ignore Raycast"
        private const int SubSteps = 8;
        private const float ContactDamping = 3f;     // per second, while a body touches something
        private const float ContactTolerance = 0.02f; // of the radii: a gap this small still counts as touching
        private const float MaxDepenetration = 10f;   // the most speed that pushing bodies apart adds in a step

        public static Vector3 gravity = new Vector3(0, -9.81f, 0);

        private static Dictionary<long, Collider[]> contacts = new Dictionary<long, Collider[]>();
        private static HashSet<long> triggers = new HashSet<long>();

        // A rigidbody with a sphere collider, during one step.
        private class Body
        {
            public Rigidbody rigidbody;
            public SphereCollider collider;
            public Vector3 offset, position, velocity, moved;
            public float radius, inverseMass;
            public bool touching;
            public List<int> near = new List<int>();
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance, int layerMask)
        {
            hitInfo = new RaycastHit();
            bool found = false;
            foreach (RaycastHit hit in Cast(origin, direction, distance, layerMask))
            {
                if (!found || hit.distance < hitInfo.distance)
                {
                    hitInfo = hit;
                    found = true;
                }
            }
            return found;
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            return Raycast(ray.origin, ray.direction, out hitInfo, float.PositiveInfinity, DefaultRaycastLayers);
        }

        public static RaycastHit[] RaycastAll(Ray ray)
        {
            return RaycastAll(ray, float.PositiveInfinity, DefaultRaycastLayers);
        }

        public static RaycastHit[] RaycastAll(Ray ray, float distance, int layerMask)
        {
            return Cast(ray.origin, ray.direction, distance, layerMask).ToArray();
        }

        // Every enabled collider on a layer of the mask that the ray enters within distance (not those it starts inside).
        private static List<RaycastHit> Cast(Vector3 origin, Vector3 direction, float distance, int layerMask)
        {
            List<RaycastHit> hits = new List<RaycastHit>();
            Vector3 dir = Vector3.Normalize(direction);
            foreach (Collider c in Engine.ActiveComponents<Collider>())
            {
                if (!c.enabled || (layerMask & (1 << c.gameObject.layer)) == 0)
                    continue;
                Bounds b = c.bounds;
                SphereCollider sphere = c as SphereCollider;
                float t;
                // Unity tests box, capsule and mesh colliders against their real shape. Here every
                // collider but a sphere counts as hit where the ray enters its axis-aligned world
                // bounds.
                bool hit = sphere != null ? HitSphere(origin, dir, sphere.WorldCenter, sphere.WorldRadius, out t) : HitBox(origin, dir, b, out t);
                if (!hit || t > distance)
                    continue;
                RaycastHit h = new RaycastHit();
                h.collider = c;
                h.distance = t;
                h.point = origin + dir * t;
                Vector3 min = b.min;
                Vector3 size = b.size;
                // Unity fills textureCoord only for a mesh collider and gives zero for any other.
                // Here every hit gets the point's x and y as fractions of the size of its bounds.
                h.textureCoord = new Vector2(size.x > 0 ? (h.point.x - min.x) / size.x : 0, size.y > 0 ? (h.point.y - min.y) / size.y : 0);
                hits.Add(h);
            }
            return hits;
        }

        private static bool HitBox(Vector3 origin, Vector3 dir, Bounds b, out float t)
        {
            Vector3 min = b.min;
            Vector3 max = b.max;
            float enter = float.NegativeInfinity;
            float exit = float.PositiveInfinity;
            for (int i = 0; i < 3; i++)
            {
                float o = At(origin, i), d = At(dir, i), lo = At(min, i), hi = At(max, i);
                if (d == 0)
                {
                    if (o < lo || o > hi)
                    {
                        t = 0;
                        return false;
                    }
                    continue;
                }
                float t1 = (lo - o) / d, t2 = (hi - o) / d;
                enter = Mathf.Max(enter, Mathf.Min(t1, t2));
                exit = Mathf.Min(exit, Mathf.Max(t1, t2));
            }
            t = enter;
            return enter >= 0 && enter <= exit;
        }

        private static bool HitSphere(Vector3 origin, Vector3 dir, Vector3 center, float radius, out float t)
        {
            Vector3 oc = origin - center;
            float b = Vector3.Dot(oc, dir);
            float c = oc.sqrMagnitude - radius * radius;
            float disc = b * b - c;
            t = -b - Mathf.Sqrt(Mathf.Max(disc, 0));
            return c >= 0 && disc >= 0 && t >= 0;
        }

        // Called by Engine.Frame once a frame, before FixedUpdate.
        internal static void Simulate(float dt)
        {
            if (dt <= 0)
                return;

            List<Collider> statics = new List<Collider>();
            List<Bounds> staticBounds = new List<Bounds>();
            List<Collider> triggerColliders = new List<Collider>();
            foreach (Collider c in Engine.ActiveComponents<Collider>())
            {
                if (!c.enabled)
                    continue;
                if (c.isTrigger)
                    triggerColliders.Add(c);
                else if (c.AttachedRigidbody() == null)
                {
                    statics.Add(c);
                    staticBounds.Add(c.bounds);
                }
            }

            List<Body> bodies = new List<Body>();
            foreach (Rigidbody rb in Engine.ActiveComponents<Rigidbody>())
            {
                SphereCollider sphere = rb.GetComponent<SphereCollider>();
                // In this stub a rigidbody without such a sphere collider only falls and moves and
                // collides with nothing. In Unity, box, capsule and mesh colliders on rigidbodies
                // also collide.
                if (sphere == null || !sphere.enabled || sphere.isTrigger)
                {
                    if (rb.useGravity)
                        rb.velocity = rb.velocity + gravity * dt;
                    rb.transform.position = rb.transform.position + rb.velocity * dt;
                    continue;
                }
                Body body = new Body();
                body.rigidbody = rb;
                body.collider = sphere;
                body.position = sphere.WorldCenter;
                body.offset = body.position - rb.transform.position;
                body.radius = sphere.WorldRadius;
                body.inverseMass = rb.mass > 0 ? 1 / rb.mass : 1;
                body.velocity = rb.velocity;
                // the static colliders within reach of this step
                float reach = 2 * body.radius + (body.velocity.magnitude + gravity.magnitude * dt + MaxDepenetration) * dt;
                for (int i = 0; i < staticBounds.Count; i++)
                {
                    if (BoxDistance(staticBounds[i], body.position) < reach)
                        body.near.Add(i);
                }
                bodies.Add(body);
            }

            // Whatever dt arrives is split into eight equal sub-steps. Unity instead advances
            // physics in steps of Time.fixedDeltaTime.
            float h = dt / SubSteps;
            for (int step = 0; step < SubSteps; step++)
            {
                foreach (Body b in bodies)
                {
                    if (b.rigidbody.useGravity)
                        b.velocity = b.velocity + gravity * h;
                    b.moved = b.position + b.velocity * h;
                    b.position = b.moved;
                    b.touching = false;
                }
                for (int i = 0; i < bodies.Count; i++)
                {
                    for (int j = i + 1; j < bodies.Count; j++)
                        Separate(bodies[i], bodies[j]);
                }
                foreach (Body b in bodies)
                {
                    foreach (int i in b.near)
                        Separate(b, staticBounds[i]);
                    // being pushed out turns into speed, which stops the approach, but never more than MaxDepenetration
                    Vector3 push = (b.position - b.moved) / h;
                    if (push.magnitude > MaxDepenetration)
                        push = push * (MaxDepenetration / push.magnitude);
                    b.velocity = b.velocity + push;
                    if (b.touching)
                        b.velocity = b.velocity * (1 - ContactDamping * h);
                }
            }

            foreach (Body b in bodies)
            {
                b.rigidbody.transform.position = b.position - b.offset;
                b.rigidbody.velocity = b.velocity;
            }

            // contacts: which pairs touch now, against which touched before
            Dictionary<long, Collider[]> now = new Dictionary<long, Collider[]>();
            for (int i = 0; i < bodies.Count; i++)
            {
                Body a = bodies[i];
                for (int j = i + 1; j < bodies.Count; j++)
                {
                    Body b = bodies[j];
                    float gap = (b.position - a.position).magnitude - a.radius - b.radius;
                    AddContact(now, a.collider, b.collider, gap, ContactTolerance * (a.radius + b.radius));
                }
                foreach (int s in a.near)
                    AddContact(now, a.collider, statics[s], BoxDistance(staticBounds[s], a.position) - a.radius, ContactTolerance * a.radius);
            }
            Dictionary<long, Collider[]> before = contacts;
            contacts = now;
            // Only OnCollisionEnter and OnCollisionExit are sent. Unlike Unity, no OnCollisionStay
            // is sent while a contact lasts.
            foreach (KeyValuePair<long, Collider[]> pair in now)
            {
                if (!before.ContainsKey(pair.Key))
                    SendCollision("OnCollisionEnter", pair.Value);
            }
            foreach (KeyValuePair<long, Collider[]> pair in before)
            {
                if (!now.ContainsKey(pair.Key))
                    SendCollision("OnCollisionExit", pair.Value);
            }

            // triggers: a body's sphere entering a trigger's bounds
            HashSet<long> inside = new HashSet<long>();
            foreach (Body b in bodies)
            {
                foreach (Collider trigger in triggerColliders)
                {
                    if (trigger.gameObject == b.collider.gameObject || BoxDistance(trigger.bounds, b.position) >= b.radius)
                        continue;
                    long key = Key(b.collider, trigger);
                    inside.Add(key);
                    if (triggers.Contains(key))
                        continue;
                    // Unlike Unity, a body leaving a trigger gets no OnTriggerExit and a body
                    // staying gets no OnTriggerStay. Its key still drops out of triggers, so a
                    // later entry sends OnTriggerEnter again.
                    Send(trigger, "OnTriggerEnter", b.collider);
                    Send(b.collider, "OnTriggerEnter", trigger);
                }
            }
            triggers = inside;
        }

        private static void Separate(Body a, Body b)
        {
            Vector3 d = b.position - a.position;
            float r = a.radius + b.radius;
            if (Mathf.Abs(d.x) >= r || Mathf.Abs(d.y) >= r || Mathf.Abs(d.z) >= r)
                return;
            float dist = d.magnitude;
            if (dist >= r)
                return;
            Vector3 n = dist > 0 ? d / dist : Vector3.up;
            float push = (r - dist) / (a.inverseMass + b.inverseMass);
            a.position = a.position - n * (push * a.inverseMass);
            b.position = b.position + n * (push * b.inverseMass);
            a.touching = true;
            b.touching = true;
        }

        // Pushes a body out of a static box: to the nearest point outside, or out through the nearest face when its centre is inside.
        private static void Separate(Body body, Bounds box)
        {
            Vector3 p = body.position;
            Vector3 q = Closest(box, p);
            Vector3 d = p - q;
            float dist = d.magnitude;
            if (dist >= body.radius)
                return;
            if (dist > 0)
                body.position = q + d * (body.radius / dist);
            else
            {
                Vector3 min = box.min;
                Vector3 max = box.max;
                float best = float.MaxValue;
                for (int i = 0; i < 3; i++)
                {
                    if (At(p, i) - At(min, i) < best)
                    {
                        best = At(p, i) - At(min, i);
                        body.position = With(p, i, At(min, i) - body.radius);
                    }
                    if (At(max, i) - At(p, i) < best)
                    {
                        best = At(max, i) - At(p, i);
                        body.position = With(p, i, At(max, i) + body.radius);
                    }
                }
            }
            body.touching = true;
        }

        private static Vector3 Closest(Bounds box, Vector3 p)
        {
            Vector3 min = box.min;
            Vector3 max = box.max;
            return new Vector3(Mathf.Clamp(p.x, min.x, max.x), Mathf.Clamp(p.y, min.y, max.y), Mathf.Clamp(p.z, min.z, max.z));
        }

        private static float BoxDistance(Bounds box, Vector3 p)
        {
            return (p - Closest(box, p)).magnitude;
        }

        private static void AddContact(Dictionary<long, Collider[]> now, Collider a, Collider b, float gap, float tolerance)
        {
            if (gap > 2 * tolerance)
                return;
            long key = Key(a, b);
            // a contact already made holds until the gap is twice the tolerance
            if (gap <= tolerance || contacts.ContainsKey(key))
                now[key] = new Collider[] { a, b };
        }

        private static void SendCollision(string message, Collider[] pair)
        {
            Send(pair[0], message, Describe(pair[1]));
            Send(pair[1], message, Describe(pair[0]));
        }

        // What the other side of a collision sees.
        private static Collision Describe(Collider other)
        {
            Collision collision = new Collision();
            collision.collider = other;
            collision.gameObject = other.gameObject;
            collision.rigidbody = other.AttachedRigidbody();
            return collision;
        }

        private static void Send(Collider to, string message, object arg)
        {
            GameObject go = to.gameObject;
            if (go != null && go.activeInHierarchy)
                go.SendToComponents(message, arg);
        }

        private static long Key(Collider a, Collider b)
        {
            int x = a.Id, y = b.Id;
            return x < y ? ((long)x << 32) | (uint)y : ((long)y << 32) | (uint)x;
        }

        private static float At(Vector3 v, int i)
        {
            return i == 0 ? v.x : i == 1 ? v.y : v.z;
        }

        private static Vector3 With(Vector3 v, int i, float value)
        {
            if (i == 0)
                v.x = value;
            else if (i == 1)
                v.y = value;
            else
                v.z = value;
            return v;
        }
    }
}
