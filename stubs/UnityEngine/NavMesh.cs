// Stand-in for the Unity engine (UnityEngine, Unity 5.4 navigation): NavMeshAgent, NavMeshObstacle and NavMeshHit.
namespace UnityEngine
{
    public struct NavMeshHit
    {
        public bool hit { get; internal set; }
        public Vector3 position { get; internal set; }
        public float distance { get; internal set; }
    }

    // Carving is not modelled; an enabled obstacle's colliders count as walls for FindClosestEdge.
    public sealed class NavMeshObstacle : Behaviour
    {
    }

    // Walks straight toward its destination at its speed on the ground (its height above the ground does not change),
    // turning to face where it walks.
    public sealed class NavMeshAgent : Behaviour
    {
        // Inspector values (Unity's defaults).
        public float speed = 3.5f;
        public float height = 2f;

        private float radius = 0.5f;

        private Vector3 currentVelocity;
        private Vector3 target;
        private bool hasTarget;
        private bool stopped;
        // Last state the engine reported; not meant to be copied by Instantiate.
        [System.NonSerialized]
        private bool live;

        public Vector3 velocity
        {
            get { return currentVelocity; }
            set { currentVelocity = value; }
        }

        // Where it wants to go at full speed: toward the destination, or nothing when it has no path, is stopped or is there.
        public Vector3 desiredVelocity
        {
            get
            {
                Vector3 toTarget = Flat(target - transform.position);
                float distance = toTarget.magnitude;
                if (!hasTarget || stopped || distance < 1e-4f)
                {
                    return Vector3.zero;
                }
                return toTarget * (speed / distance);
            }
        }

        // Distance left on the ground to the destination; 0 without a path.
        public float remainingDistance
        {
            get { return hasTarget ? Flat(target - transform.position).magnitude : 0f; }
        }

        public bool SetDestination(Vector3 target)
        {
            this.target = target;
            hasTarget = true;
            return true;
        }

        public void ResetPath()
        {
            hasTarget = false;
            currentVelocity = Vector3.zero;
        }

        // Unity 5.4: stops movement along the path (SetDestination does not restart it); the agent forgets this when it is disabled.
        public void Stop()
        {
            stopped = true;
            currentVelocity = Vector3.zero;
        }

        // The nearest wall: the ground edge of a solid static collider (no Rigidbody) or of an enabled NavMeshObstacle's
        // collider that rises above the agent's feet, or the border of the static box it stands on (a trigger floor too);
        // minus the agent's radius.
        public bool FindClosestEdge(out NavMeshHit hit)
        {
            hit = new NavMeshHit();
            Vector3 feet = transform.position;
            float best = float.MaxValue;
            Vector3 bestPoint = feet;
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
            {
                if (!c.IsLive || IsOwnPart(c.transform))
                {
                    continue;
                }
                NavMeshObstacle obstacle = c.GetComponent<NavMeshObstacle>();
                bool isObstacle = obstacle != null && obstacle.enabled;
                if (!isObstacle && c.AttachedRigidbody != null)
                {
                    continue;
                }
                ColliderShape shape = c.WorldShape();
                Vector3 point;
                float distance;
                if ((isObstacle || !c.isTrigger) && shape.max.y > feet.y + 0.05f && shape.min.y < feet.y + height)
                {
                    EdgeOutside(shape, feet, out point, out distance);
                }
                else if (shape.isBox && shape.max.y <= feet.y + 0.05f && Inside(shape, feet))
                {
                    EdgeInside(shape, feet, out point, out distance);
                }
                else
                {
                    continue;
                }
                distance = Mathf.Max(distance - radius, 0f);
                if (distance < best)
                {
                    best = distance;
                    bestPoint = point;
                }
            }
            if (best == float.MaxValue)
            {
                return false;
            }
            hit = new NavMeshHit { hit = true, position = bestPoint, distance = best };
            return true;
        }

        internal override void EngineActiveChanged(bool live)
        {
            if (this.live && !live)
            {
                hasTarget = false;
                stopped = false;
                currentVelocity = Vector3.zero;
            }
            this.live = live;
        }

        internal override void EngineUpdate(float deltaTime)
        {
            if (!hasTarget || stopped)
            {
                return;
            }
            Vector3 position = transform.position;
            Vector3 toTarget = Flat(target - position);
            float distance = toTarget.magnitude;
            if (distance < 1e-4f)
            {
                currentVelocity = Vector3.zero;
                return;
            }
            Vector3 direction = toTarget * (1f / distance);
            float step = speed * deltaTime;
            if (step >= distance)
            {
                transform.position = new Vector3(target.x, position.y, target.z);
            }
            else
            {
                transform.position = position + direction * step;
            }
            currentVelocity = speed > 0f ? direction * speed : Vector3.zero;
            if (speed > 0f)
            {
                transform.rotation = Quaternion.LookRotation(direction);
            }
        }

        private bool IsOwnPart(Transform t)
        {
            for (; t != null; t = t.parent)
            {
                if (t == transform)
                {
                    return true;
                }
            }
            return false;
        }

        private static Vector3 Flat(Vector3 v)
        {
            return new Vector3(v.x, 0f, v.z);
        }

        private static bool Inside(ColliderShape box, Vector3 p)
        {
            return p.x >= box.min.x && p.x <= box.max.x && p.z >= box.min.z && p.z <= box.max.z;
        }

        // Nearest point of the collider's ground footprint, seen from outside it.
        private static void EdgeOutside(ColliderShape shape, Vector3 feet, out Vector3 point, out float distance)
        {
            if (shape.isBox)
            {
                point = new Vector3(Mathf.Clamp(feet.x, shape.min.x, shape.max.x), feet.y, Mathf.Clamp(feet.z, shape.min.z, shape.max.z));
                distance = Flat(point - feet).magnitude;
                return;
            }
            Vector3 axis = Physics.ClosestPointOnSegment(Flat(shape.a), Flat(shape.b), Flat(feet));
            Vector3 away = Flat(feet) - axis;
            float fromAxis = away.magnitude;
            Vector3 outward = fromAxis > 1e-6f ? away * (1f / fromAxis) : new Vector3(1f, 0f, 0f);
            Vector3 rim = axis + outward * shape.radius;
            point = new Vector3(rim.x, feet.y, rim.z);
            distance = Mathf.Max(fromAxis - shape.radius, 0f);
        }

        // Nearest border of the box the agent stands on.
        private static void EdgeInside(ColliderShape box, Vector3 feet, out Vector3 point, out float distance)
        {
            float[] gaps = { feet.x - box.min.x, box.max.x - feet.x, feet.z - box.min.z, box.max.z - feet.z };
            int side = 0;
            for (int i = 1; i < 4; i++)
            {
                if (gaps[i] < gaps[side])
                {
                    side = i;
                }
            }
            point = side == 0 ? new Vector3(box.min.x, feet.y, feet.z)
                : side == 1 ? new Vector3(box.max.x, feet.y, feet.z)
                : side == 2 ? new Vector3(feet.x, feet.y, box.min.z)
                : new Vector3(feet.x, feet.y, box.max.z);
            distance = gaps[side];
        }
    }
}
