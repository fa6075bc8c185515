// Stand-in for the Unity engine (UnityEngine): Physics (fixed step, contact messages, raycasts), RaycastHit and LayerMask.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Only the value and the int conversions exist here; Unity's LayerMask also offers GetMask,
    /// NameToLayer and LayerToName.
    /// </summary>
    public struct LayerMask
    {
        private int mask;

        public int value
        {
            get { return mask; }
            set { mask = value; }
        }

        public static implicit operator int(LayerMask layerMask)
        {
            return layerMask.mask;
        }

        public static implicit operator LayerMask(int intVal)
        {
            LayerMask m = new LayerMask();
            m.mask = intVal;
            return m;
        }
    }

    /// <summary>
    /// Only point and transform are kept; Unity's RaycastHit also gives normal, distance, collider
    /// and rigidbody.
    /// </summary>
    public struct RaycastHit
    {
        private Vector3 hitPoint;
        private Collider hitCollider;

        internal RaycastHit(Vector3 point, Collider collider)
        {
            hitPoint = point;
            hitCollider = collider;
        }

        public Vector3 point
        {
            get { return hitPoint; }
        }

        // The hit collider's Rigidbody's transform, else the collider's; null for the ground plane.
        public Transform transform
        {
            get
            {
                if (hitCollider == null)
                {
                    return null;
                }
                Rigidbody body = hitCollider.AttachedRigidbody;
                return body != null ? body.transform : hitCollider.transform;
            }
        }
    }

    // Plain physics: the ground is the plane y = 0 (always hit by rays, bodies rest on it) plus the scene's colliders.
    public static class Physics
    {
        /// <summary>
        /// A fixed value here, while Unity's Physics.gravity is public and can be set.
        /// </summary>
        internal static readonly Vector3 gravity = new Vector3(0f, -9.81f, 0f);

        // Shapes closer than this touch (as Unity's contact offset): a body resting on a box reports the contact.
        private const float ContactOffset = 0.005f;

        private sealed class Entry
        {
            internal Collider collider;
            internal Rigidbody body;
            internal ColliderShape shape;
        }

        private sealed class Contact
        {
            internal Collider a;
            internal Collider b;
            internal bool trigger;
        }

        // Touching pairs of the last step, for Enter / Stay / Exit.
        private static Dictionary<long, Contact> contacts = new Dictionary<long, Contact>();

        /// <summary>
        /// Unlike Unity, maxDistance and layerMask must always be passed: there are no default
        /// values and no overload taking a QueryTriggerInteraction.
        /// </summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask);
        }

        // Nearest hit along the ray within maxDistance: the ground plane (from above) or an enabled collider on a layer in layerMask.
        // As in Unity, a collider that holds the ray's origin is not hit.
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit();
            float length = direction.magnitude;
            if (length < 1e-6f)
            {
                return false;
            }
            Vector3 dir = direction * (1f / length);
            float best = maxDistance;
            bool found = false;
            Collider bestCollider = null;
            // The plane y = 0 is hit from above whatever layerMask holds, a surface Unity does not
            // have unless the scene places a collider there.
            if (dir.y < -1e-6f && origin.y >= 0f)
            {
                float t = origin.y / -dir.y;
                if (t <= best)
                {
                    best = t;
                    found = true;
                }
            }
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
            {
                if (!c.IsLive || (layerMask & (1 << c.gameObject.layer)) == 0)
                {
                    continue;
                }
                float t;
                if (RayHitsShape(origin, dir, c.WorldShape(), out t) && t <= best)
                {
                    best = t;
                    found = true;
                    bestCollider = c;
                }
            }
            if (found)
            {
                hitInfo = new RaycastHit(origin + dir * best, bestCollider);
            }
            return found;
        }

        // One fixed step (the core calls it after the scripts' FixedUpdate): move the bodies, push them out of what they hit,
        // rest them on the ground, then send the trigger and collision messages.
        internal static void Step(float dt)
        {
            foreach (Rigidbody body in Object.FindObjectsOfType<Rigidbody>())
            {
                body.Integrate(dt);
            }
            List<Entry> entries = LiveColliders();
            Separate(entries);
            RestOnGround(entries);
            Report(LiveColliders());
        }

        private static List<Entry> LiveColliders()
        {
            List<Entry> entries = new List<Entry>();
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
            {
                if (c.IsLive)
                {
                    entries.Add(new Entry { collider = c, body = c.AttachedRigidbody, shape = c.WorldShape() });
                }
            }
            return entries;
        }

        private static bool IsDynamic(Rigidbody body)
        {
            return body != null && body.IsDynamic;
        }

        // Solid (non-trigger) colliders do not sink into each other: a moving body is pushed out and stops going in.
        private static void Separate(List<Entry> entries)
        {
            // No layer is checked here or in Report: every layer meets every other, whereas Unity
            // skips pairs of layers turned off in its collision matrix.
            for (int i = 0; i < entries.Count; i++)
            {
                for (int j = i + 1; j < entries.Count; j++)
                {
                    Entry p = entries[i];
                    Entry q = entries[j];
                    if (p.collider.isTrigger || q.collider.isTrigger || p.body == q.body)
                    {
                        continue;
                    }
                    bool pMoves = IsDynamic(p.body);
                    bool qMoves = IsDynamic(q.body);
                    if (!pMoves && !qMoves)
                    {
                        continue;
                    }
                    Vector3 normal;
                    float depth = ColliderShape.Depth(p.shape, q.shape, out normal);
                    if (depth <= 0f)
                    {
                        continue;
                    }
                    if (pMoves && qMoves)
                    {
                        Push(entries, p.body, normal * (depth * 0.5f));
                        Push(entries, q.body, normal * (-depth * 0.5f));
                    }
                    else if (pMoves)
                    {
                        Push(entries, p.body, normal * depth);
                    }
                    else
                    {
                        Push(entries, q.body, normal * -depth);
                    }
                }
            }
        }

        private static void Push(List<Entry> entries, Rigidbody body, Vector3 offset)
        {
            body.transform.position = body.transform.position + offset;
            float length = offset.magnitude;
            if (length > 1e-6f)
            {
                body.StopAlong(offset * (1f / length));
            }
            foreach (Entry e in entries)
            {
                if (e.body == body)
                {
                    e.shape = e.collider.WorldShape();
                }
            }
        }

        // A moving body's lowest point (of its solid colliders, or its position when it has none) stays at or above y = 0.
        private static void RestOnGround(List<Entry> entries)
        {
            // Unity has no built-in ground: there a body keeps falling unless some collider holds
            // it.
            Dictionary<Rigidbody, float> lowest = new Dictionary<Rigidbody, float>();
            foreach (Rigidbody body in Object.FindObjectsOfType<Rigidbody>())
            {
                if (body.IsDynamic)
                {
                    lowest[body] = float.MaxValue;
                }
            }
            foreach (Entry e in entries)
            {
                float y;
                // Triggers meet nothing solid: only a body's solid colliders rest on the ground.
                if (e.body != null && !e.collider.isTrigger && lowest.TryGetValue(e.body, out y))
                {
                    lowest[e.body] = Mathf.Min(y, e.shape.min.y);
                }
            }
            foreach (KeyValuePair<Rigidbody, float> pair in lowest)
            {
                Transform t = pair.Key.transform;
                float bottom = pair.Value == float.MaxValue ? t.position.y : pair.Value;
                if (bottom < 0f)
                {
                    t.position = t.position + new Vector3(0f, -bottom, 0f);
                    pair.Key.StopAlong(new Vector3(0f, 1f, 0f));
                }
            }
        }

        // Finds the touching pairs and sends OnTrigger* / OnCollision* as Unity's collision matrix does: a trigger pair needs a
        // Rigidbody on either side, a solid pair a non-kinematic Rigidbody on either side.
        private static void Report(List<Entry> entries)
        {
            Dictionary<long, Contact> current = new Dictionary<long, Contact>();
            for (int i = 0; i < entries.Count; i++)
            {
                for (int j = i + 1; j < entries.Count; j++)
                {
                    Entry p = entries[i];
                    Entry q = entries[j];
                    if (p.body == q.body)
                    {
                        continue;
                    }
                    bool trigger = p.collider.isTrigger || q.collider.isTrigger;
                    bool moving = (p.body != null && !p.body.isKinematic) || (q.body != null && !q.body.isKinematic);
                    // A trigger pair is reported here even when neither side has a Rigidbody,
                    // whereas Unity sends trigger messages only when at least one side has one.
                    if (!trigger && !moving)
                    {
                        continue;
                    }
                    Vector3 normal;
                    if (ColliderShape.Depth(p.shape, q.shape, out normal) < -ContactOffset)
                    {
                        continue;
                    }
                    current[Key(p.collider, q.collider)] = new Contact { a = p.collider, b = q.collider, trigger = trigger };
                }
            }
            Dictionary<long, Contact> previous = contacts;
            contacts = current;
            foreach (KeyValuePair<long, Contact> pair in current)
            {
                Contact before;
                bool stays = previous.TryGetValue(pair.Key, out before) && before.trigger == pair.Value.trigger;
                Send(pair.Value, stays ? "Stay" : "Enter");
            }
            foreach (KeyValuePair<long, Contact> pair in previous)
            {
                if (!current.ContainsKey(pair.Key))
                {
                    // As in Unity, a pair that ends because a collider was disabled, deactivated or destroyed gets no Exit.
                    Send(pair.Value, "Exit");
                }
            }
        }

        private static long Key(Collider a, Collider b)
        {
            int x = a.GetInstanceID();
            int y = b.GetInstanceID();
            return x < y ? ((long)x << 32) | (uint)y : ((long)y << 32) | (uint)x;
        }

        private static void Send(Contact contact, string phase)
        {
            if (!contact.a.IsLive || !contact.b.IsLive)
            {
                return;
            }
            string message = (contact.trigger ? "OnTrigger" : "OnCollision") + phase;
            SendTo(contact.a, message, contact.trigger ? (object)contact.b : new Collision(contact.b));
            SendTo(contact.b, message, contact.trigger ? (object)contact.a : new Collision(contact.a));
        }

        // To the collider's object and, when the Rigidbody sits on a parent, to the Rigidbody's object too.
        private static void SendTo(Collider receiver, string message, object argument)
        {
            GameObject own = receiver.gameObject;
            Rigidbody body = receiver.AttachedRigidbody;
            own.SendMessage(message, argument, SendMessageOptions.DontRequireReceiver);
            if (body != null && body.gameObject != own && body.gameObject.activeInHierarchy)
            {
                body.gameObject.SendMessage(message, argument, SendMessageOptions.DontRequireReceiver);
            }
        }

        private static bool RayHitsShape(Vector3 origin, Vector3 dir, ColliderShape shape, out float distance)
        {
            distance = 0f;
            if (!shape.isBox && (shape.a - shape.b).sqrMagnitude < 1e-12f)
            {
                Vector3 m = origin - shape.a;
                float b = Dot(m, dir);
                float c = Dot(m, m) - shape.radius * shape.radius;
                float disc = b * b - c;
                if (c <= 0f || b > 0f || disc < 0f)
                {
                    return false;
                }
                distance = -b - (float)System.Math.Sqrt(disc);
                return true;
            }
            // Boxes, and capsules by the box around them.
            float tMin = 0f;
            // A ray that passes near a capsule's rounded end can therefore hit here, where Unity's
            // exact capsule test would miss.
            float tMax = float.MaxValue;
            float[] o = { origin.x, origin.y, origin.z };
            float[] d = { dir.x, dir.y, dir.z };
            float[] lo = { shape.min.x, shape.min.y, shape.min.z };
            float[] hi = { shape.max.x, shape.max.y, shape.max.z };
            bool inside = true;
            for (int i = 0; i < 3; i++)
            {
                if (o[i] < lo[i] || o[i] > hi[i])
                {
                    inside = false;
                }
                if (System.Math.Abs(d[i]) < 1e-9f)
                {
                    if (o[i] < lo[i] || o[i] > hi[i])
                    {
                        return false;
                    }
                    continue;
                }
                float t1 = (lo[i] - o[i]) / d[i];
                float t2 = (hi[i] - o[i]) / d[i];
                if (t1 > t2)
                {
                    float swap = t1;
                    t1 = t2;
                    t2 = swap;
                }
                tMin = Mathf.Max(tMin, t1);
                tMax = Mathf.Min(tMax, t2);
                if (tMin > tMax)
                {
                    return false;
                }
            }
            if (inside)
            {
                return false;
            }
            distance = tMin;
            return true;
        }

        internal static float Dot(Vector3 a, Vector3 b)
        {
            return a.x * b.x + a.y * b.y + a.z * b.z;
        }

        internal static Vector3 ClosestPointOnSegment(Vector3 a, Vector3 b, Vector3 p)
        {
            Vector3 ab = b - a;
            float lengthSq = Dot(ab, ab);
            if (lengthSq < 1e-12f)
            {
                return a;
            }
            return a + ab * Mathf.Clamp01(Dot(p - a, ab) / lengthSq);
        }

        // The closest points between segments p1-q1 and p2-q2.
        internal static void ClosestPointsOnSegments(Vector3 p1, Vector3 q1, Vector3 p2, Vector3 q2, out Vector3 c1, out Vector3 c2)
        {
            Vector3 d1 = q1 - p1;
            Vector3 d2 = q2 - p2;
            Vector3 r = p1 - p2;
            float a = Dot(d1, d1);
            float e = Dot(d2, d2);
            float f = Dot(d2, r);
            float s;
            float t;
            if (a < 1e-12f && e < 1e-12f)
            {
                s = 0f;
                t = 0f;
            }
            else if (a < 1e-12f)
            {
                s = 0f;
                t = Mathf.Clamp01(f / e);
            }
            else
            {
                float c = Dot(d1, r);
                if (e < 1e-12f)
                {
                    t = 0f;
                    s = Mathf.Clamp01(-c / a);
                }
                else
                {
                    float b = Dot(d1, d2);
                    float denom = a * e - b * b;
                    s = denom > 1e-12f ? Mathf.Clamp01((b * f - c * e) / denom) : 0f;
                    t = (b * s + f) / e;
                    if (t < 0f)
                    {
                        t = 0f;
                        s = Mathf.Clamp01(-c / a);
                    }
                    else if (t > 1f)
                    {
                        t = 1f;
                        s = Mathf.Clamp01((b - c) / a);
                    }
                }
            }
            c1 = p1 + d1 * s;
            c2 = p2 + d2 * t;
        }
    }
}
