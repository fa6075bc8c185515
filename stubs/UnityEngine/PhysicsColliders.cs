// Stand-in for the Unity engine (UnityEngine): Collider, SphereCollider, BoxCollider, CapsuleCollider and Collision.
namespace UnityEngine
{
    public abstract class Collider : Component
    {
        private bool isEnabled = true;

        // Inspector value.
        public bool isTrigger;

        public bool enabled
        {
            get { return isEnabled; }
            set { isEnabled = value; }
        }

        // Enabled, not destroyed and on an active object: takes part in the physics.
        internal bool IsLive
        {
            get { return isEnabled && !destroyed && gameObject != null && gameObject.activeInHierarchy; }
        }

        // The Rigidbody on this object or the nearest parent that has one, as in Unity.
        internal Rigidbody AttachedRigidbody
        {
            get { return gameObject.GetComponentInParent<Rigidbody>(); }
        }

        internal abstract ColliderShape WorldShape();

        internal static float MaxAbs(float a, float b, float c)
        {
            return Mathf.Max(Mathf.Abs(a), Mathf.Max(Mathf.Abs(b), Mathf.Abs(c)));
        }
    }

    public sealed class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;

        internal override ColliderShape WorldShape()
        {
            Vector3 s = transform.lossyScale;
            Vector3 c = transform.TransformPoint(center);
            return ColliderShape.Capsule(c, c, radius * MaxAbs(s.x, s.y, s.z));
        }
    }

    public sealed class CapsuleCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        public float height = 2f;
        // Inspector value: the capsule's axis, 0 = X, 1 = Y, 2 = Z.
        public int direction = 1;

        internal override ColliderShape WorldShape()
        {
            Vector3 axis = direction == 0 ? new Vector3(1f, 0f, 0f) : direction == 2 ? new Vector3(0f, 0f, 1f) : new Vector3(0f, 1f, 0f);
            float half = Mathf.Max(height * 0.5f - radius, 0f);
            Vector3 s = transform.lossyScale;
            float scale = direction == 0 ? MaxAbs(0f, s.y, s.z) : direction == 2 ? MaxAbs(s.x, s.y, 0f) : MaxAbs(s.x, 0f, s.z);
            return ColliderShape.Capsule(transform.TransformPoint(center - axis * half), transform.TransformPoint(center + axis * half), radius * scale);
        }
    }

    // Tested as the axis-aligned box around its turned corners.
    public sealed class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = new Vector3(1f, 1f, 1f);

        /// <summary>
        /// A turned box therefore takes up more room here than in Unity, where the collider keeps
        /// its orientation, so contacts and ray hits near its corners can come sooner.
        /// </summary>
        internal override ColliderShape WorldShape()
        {
            Vector3 first = transform.TransformPoint(center - size * 0.5f);
            Vector3 min = first;
            Vector3 max = first;
            for (int i = 1; i < 8; i++)
            {
                Vector3 corner = new Vector3(
                    (i & 1) == 0 ? -0.5f * size.x : 0.5f * size.x,
                    (i & 2) == 0 ? -0.5f * size.y : 0.5f * size.y,
                    (i & 4) == 0 ? -0.5f * size.z : 0.5f * size.z);
                Vector3 p = transform.TransformPoint(center + corner);
                min = new Vector3(Mathf.Min(min.x, p.x), Mathf.Min(min.y, p.y), Mathf.Min(min.z, p.z));
                max = new Vector3(Mathf.Max(max.x, p.x), Mathf.Max(max.y, p.y), Mathf.Max(max.z, p.z));
            }
            return ColliderShape.Box(min, max);
        }
    }

    // What OnCollisionEnter/Stay/Exit receive.
    public class Collision
    {
        /// <summary>
        /// Only the other collider is kept; Unity's Collision also gives contact points, impulse,
        /// relative velocity and the other side's GameObject, Rigidbody and Transform, none of
        /// which this stub has.
        /// </summary>
        private readonly Collider other;

        internal Collision(Collider other)
        {
            this.other = other;
        }

        // The other collider of the contact.
        public Collider collider
        {
            get { return other; }
        }
    }

    // A collider in world space: a capsule (segment a-b grown by radius; a sphere when a == b) or an axis-aligned box.
    internal struct ColliderShape
    {
        internal bool isBox;
        internal Vector3 a;
        internal Vector3 b;
        internal float radius;
        internal Vector3 min;
        internal Vector3 max;

        internal static ColliderShape Capsule(Vector3 a, Vector3 b, float radius)
        {
            ColliderShape s = new ColliderShape();
            s.a = a;
            s.b = b;
            s.radius = radius;
            s.min = new Vector3(Mathf.Min(a.x, b.x) - radius, Mathf.Min(a.y, b.y) - radius, Mathf.Min(a.z, b.z) - radius);
            s.max = new Vector3(Mathf.Max(a.x, b.x) + radius, Mathf.Max(a.y, b.y) + radius, Mathf.Max(a.z, b.z) + radius);
            return s;
        }

        internal static ColliderShape Box(Vector3 min, Vector3 max)
        {
            ColliderShape s = new ColliderShape();
            s.isBox = true;
            s.min = min;
            s.max = max;
            s.a = (min + max) * 0.5f;
            s.b = s.a;
            return s;
        }

        // How far p sinks into q (negative: the gap between them) and the direction that pushes p out of q.
        internal static float Depth(ColliderShape p, ColliderShape q, out Vector3 normal)
        {
            if (p.isBox && q.isBox)
            {
                return BoxBox(p, q, out normal);
            }
            if (!p.isBox && !q.isBox)
            {
                Vector3 cp, cq;
                Physics.ClosestPointsOnSegments(p.a, p.b, q.a, q.b, out cp, out cq);
                return SphereSphere(cp, p.radius, cq, q.radius, out normal);
            }
            if (p.isBox)
            {
                float d = CapsuleBox(q, p, out normal);
                normal = normal * -1f;
                return d;
            }
            return CapsuleBox(p, q, out normal);
        }

        private static float SphereSphere(Vector3 cp, float rp, Vector3 cq, float rq, out Vector3 normal)
        {
            Vector3 d = cp - cq;
            float dist = d.magnitude;
            normal = dist > 1e-6f ? d * (1f / dist) : new Vector3(0f, 1f, 0f);
            return rp + rq - dist;
        }

        private static float BoxBox(ColliderShape p, ColliderShape q, out Vector3 normal)
        {
            float[] overlap =
            {
                Mathf.Min(p.max.x - q.min.x, q.max.x - p.min.x),
                Mathf.Min(p.max.y - q.min.y, q.max.y - p.min.y),
                Mathf.Min(p.max.z - q.min.z, q.max.z - p.min.z)
            };
            int axis = 0;
            for (int i = 1; i < 3; i++)
            {
                if (overlap[i] < overlap[axis])
                {
                    axis = i;
                }
            }
            Vector3 towardP = p.a - q.a;
            float side = axis == 0 ? towardP.x : axis == 1 ? towardP.y : towardP.z;
            float sign = side < 0f ? -1f : 1f;
            normal = axis == 0 ? new Vector3(sign, 0f, 0f) : axis == 1 ? new Vector3(0f, sign, 0f) : new Vector3(0f, 0f, sign);
            return overlap[axis];
        }

        // Capsule p against box q: the segment point nearest the box, then that point as a sphere against the box.
        private static float CapsuleBox(ColliderShape p, ColliderShape q, out Vector3 normal)
        {
            Vector3 c = Physics.ClosestPointOnSegment(p.a, p.b, q.a);
            Vector3 onBox = ClosestPointOnBox(q, c);
            c = Physics.ClosestPointOnSegment(p.a, p.b, onBox);
            onBox = ClosestPointOnBox(q, c);
            Vector3 d = c - onBox;
            float dist = d.magnitude;
            if (dist > 1e-6f)
            {
                normal = d * (1f / dist);
                return p.radius - dist;
            }
            // The segment point is inside the box: leave through the nearest face.
            float[] gaps = { c.x - q.min.x, q.max.x - c.x, c.y - q.min.y, q.max.y - c.y, c.z - q.min.z, q.max.z - c.z };
            int face = 0;
            for (int i = 1; i < 6; i++)
            {
                if (gaps[i] < gaps[face])
                {
                    face = i;
                }
            }
            float sign = face % 2 == 0 ? -1f : 1f;
            normal = face < 2 ? new Vector3(sign, 0f, 0f) : face < 4 ? new Vector3(0f, sign, 0f) : new Vector3(0f, 0f, sign);
            return p.radius + gaps[face];
        }

        internal static Vector3 ClosestPointOnBox(ColliderShape box, Vector3 p)
        {
            return new Vector3(
                Mathf.Clamp(p.x, box.min.x, box.max.x),
                Mathf.Clamp(p.y, box.min.y, box.max.y),
                Mathf.Clamp(p.z, box.min.z, box.max.z));
        }
    }
}
