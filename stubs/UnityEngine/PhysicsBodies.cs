// Stand-in for the Unity engine (UnityEngine): Rigidbody, ForceMode and RigidbodyConstraints.
namespace UnityEngine
{
    public enum ForceMode
    {
        Force = 0,
        Impulse = 1
    }

    public enum RigidbodyConstraints
    {
        None = 0,
        FreezeAll = 126
    }

    // A body that Physics.Step moves: gravity, forces and drag change its velocity, the velocity moves its transform.
    public sealed class Rigidbody : Component
    {
        // Inspector values (the host sets them on prefabs as the Unity inspector would).
        public float mass = 1f;
        public float drag = 0f;
        public bool useGravity = true;

        private Vector3 linearVelocity;
        private Vector3 angularVelocity;
        private float angularDrag = 0.05f;
        private Vector3 pendingForce;

        public Vector3 velocity
        {
            get { return linearVelocity; }
            set { linearVelocity = value; }
        }

        public bool isKinematic { get; set; }

        public RigidbodyConstraints constraints { get; set; }

        // Force: applied over the next step (mass-scaled); Impulse: changes the velocity at once. No effect on kinematic bodies.
        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            if (isKinematic)
            {
                return;
            }
            if (mode == ForceMode.Impulse)
            {
                linearVelocity = linearVelocity + force * (1f / mass);
            }
            else
            {
                pendingForce = pendingForce + force;
            }
        }

        // The inertia tensor is taken as the mass, so a torque turns the body about the torque's axis.
        // The code gives impulses only: the angular velocity changes at once.
        public void AddTorque(Vector3 torque, ForceMode mode)
        {
            if (isKinematic)
            {
                return;
            }
            angularVelocity = angularVelocity + torque * (1f / mass);
        }

        internal bool IsDynamic
        {
            get { return !isKinematic && constraints != RigidbodyConstraints.FreezeAll; }
        }

        // One fixed step of motion: forces and gravity into velocity, drag, then velocity into position and rotation.
        internal void Integrate(float dt)
        {
            Vector3 force = pendingForce;
            pendingForce = Vector3.zero;
            if (isKinematic)
            {
                return;
            }
            if (constraints == RigidbodyConstraints.FreezeAll)
            {
                linearVelocity = Vector3.zero;
                angularVelocity = Vector3.zero;
                return;
            }
            Vector3 v = linearVelocity + force * (dt / mass);
            if (useGravity)
            {
                v = v + Physics.gravity * dt;
            }
            v = v * Mathf.Clamp01(1f - drag * dt);
            linearVelocity = v;
            transform.position = transform.position + v * dt;

            Vector3 w = angularVelocity * Mathf.Clamp01(1f - angularDrag * dt);
            angularVelocity = w;
            float speed = w.magnitude;
            if (speed > 1e-6f)
            {
                transform.rotation = Quaternion.AngleAxis(speed * dt * (180f / Mathf.PI), w * (1f / speed)) * transform.rotation;
            }
        }

        // Called when a collision pushes the body out along normal: drops the part of the velocity that points into the other body.
        internal void StopAlong(Vector3 normal)
        {
            float into = Physics.Dot(linearVelocity, normal);
            if (into < 0f)
            {
                linearVelocity = linearVelocity - normal * into;
            }
        }
    }
}
