// A stand-in of the Unity engine API: plain physics. Colliders are world-aligned boxes; rays and
// sphere casts hit the nearest enabled collider of an active object; bodies fall and come to rest
// on top of a collider below them, where friction slows them to a stop; triggers report boxes
// that start or stop meeting them. A body's wheels drive it: their motor torque pushes it along its
// forward axis, their brake torque slows it, and the front wheels' steer angle turns it at a rate
// that grows with its speed; no suspension or grip.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ForceMode
    {
        Force,
        Acceleration,
        Impulse,
        VelocityChange
    }

    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0,
        FreezePositionX = 2,
        FreezePositionY = 4,
        FreezePositionZ = 8,
        FreezeRotationX = 16,
        FreezeRotationY = 32,
        FreezeRotationZ = 64,
        FreezePosition = 14,
        FreezeRotation = 112,
        FreezeAll = 126
    }

    public struct LayerMask
    {
        private static readonly string[] names = new string[32];

        /// <summary>
        /// The layer names are fixed in this stub, unlike Unity, which reads them from the
        /// project's layer settings; a name not set here gives -1 from NameToLayer, so GetMask
        /// leaves it out of the mask.
        /// </summary>
        static LayerMask()
        {
            names[0] = "Default";
            names[1] = "TransparentFX";
            names[2] = "Ignore Raycast";
            names[4] = "Water";
            names[5] = "UI";
            names[10] = "TaskObject";
            names[11] = "TargetObject";
        }

        public int value;

        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };

        public static int NameToLayer(string layerName)
        {
            return Array.IndexOf(names, layerName);
        }

        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (string layerName in layerNames)
            {
                int layer = NameToLayer(layerName);
                if (layer >= 0)
                {
                    mask |= 1 << layer;
                }
            }
            return mask;
        }
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public Vector3 normal;
        public float distance;
        public Collider collider;

        public Transform transform => collider != null ? collider.transform : null;
        public Rigidbody rigidbody => collider != null ? collider.GetComponentInParent<Rigidbody>() : null;
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        public override Bounds bounds
        {
            get
            {
                Vector3 scale = transform.lossyScale;
                Vector3 scaled = Vector3.Scale(new Vector3(Math.Abs(scale.x), Math.Abs(scale.y), Math.Abs(scale.z)), size);
                return new Bounds(transform.TransformPoint(center), scaled);
            }
        }
    }

    /// <summary>Holds the values a vehicle script sets; its body's step drives by them.</summary>
    public class WheelCollider : Collider
    {
        public float steerAngle;
        public float motorTorque;
        public float brakeTorque;
        public float radius = 0.5f;

        /// <summary>
        /// Gives the wheel object's own position and rotation in this stub, unlike Unity, which
        /// places the wheel by its suspension travel and spin.
        /// </summary>
        public void GetWorldPose(out Vector3 pos, out Quaternion quat)
        {
            pos = transform.position;
            quat = transform.rotation;
        }
    }

    public class Rigidbody : Component
    {
        private const float MaxAngularVelocity = 7f;
        private const float Friction = 6f;

        public Vector3 velocity;
        public Vector3 angularVelocity;
        public bool useGravity = true;
        public bool isKinematic;
        public float mass = 1f;
        public float drag;
        /// <summary>
        /// Held but never read by this stub's physics, unlike Unity, where it sets the point about
        /// which the body turns under force.
        /// </summary>
        public Vector3 centerOfMass;
        public RigidbodyConstraints constraints;

        public Vector3 position { get => transform.position; set => transform.position = value; }
        public Quaternion rotation { get => transform.rotation; set => transform.rotation = value; }

        private static Vector3 Change(Vector3 amount, ForceMode mode, float mass)
        {
            switch (mode)
            {
                case ForceMode.Force:
                    return amount / mass * Time.fixedDeltaTime;
                case ForceMode.Acceleration:
                    return amount * Time.fixedDeltaTime;
                case ForceMode.Impulse:
                    return amount / mass;
                default:
                    return amount;
            }
        }

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            velocity += Change(force, mode, mass);
        }

        public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
        {
            angularVelocity += Change(torque, mode, mass);
            if (angularVelocity.magnitude > MaxAngularVelocity)
            {
                angularVelocity = angularVelocity.normalized * MaxAngularVelocity;
            }
        }

        internal void Step(float dt)
        {
            if (isKinematic)
            {
                return;
            }
            if (useGravity)
            {
                velocity += Physics.gravity * dt;
            }
            bool rolling = Drive(dt);
            velocity *= 1f / (1f + drag * dt);
            if ((constraints & RigidbodyConstraints.FreezePositionX) != 0) velocity.x = 0;
            if ((constraints & RigidbodyConstraints.FreezePositionY) != 0) velocity.y = 0;
            if ((constraints & RigidbodyConstraints.FreezePositionZ) != 0) velocity.z = 0;
            // Any one rotation bit stops turning about all three axes in this stub, unlike Unity,
            // which freezes only the axes named; the wheel steering in Drive, run above, still
            // turns the body.
            if ((constraints & RigidbodyConstraints.FreezeRotation) != 0) angularVelocity = Vector3.zero;

            Collider own = GetComponent<Collider>();
            Bounds before = own != null ? own.bounds : new Bounds(position, Vector3.zero);
            transform.position += velocity * dt;
            if (angularVelocity.magnitude > 1e-4f)
            {
                float degrees = angularVelocity.magnitude * dt * Mathf.Rad2Deg;
                transform.rotation = Quaternion.AxisAngle(angularVelocity.normalized, degrees) * transform.rotation;
            }
            if (velocity.y <= 0)
            {
                Land(own, before, rolling);
            }
        }

        // The wheels under the body: forces at their rims along the forward axis, and a turn as a
        // wheel base of the front and rear wheels' distance steered by the front wheels' mean angle.
        private bool Drive(float dt)
        {
            WheelCollider[] wheels = GetComponentsInChildren<WheelCollider>();
            if (wheels.Length == 0)
            {
                return false;
            }
            float push = 0, brake = 0, steer = 0, front = 0, rear = 0;
            int fronts = 0;
            foreach (WheelCollider wheel in wheels)
            {
                push += wheel.motorTorque / wheel.radius;
                brake += wheel.brakeTorque / wheel.radius;
                float z = transform.InverseTransformPoint(wheel.transform.position).z;
                if (z > 0)
                {
                    steer += wheel.steerAngle;
                    front += z;
                    fronts++;
                }
                else
                {
                    rear += z;
                }
            }
            Vector3 forward = transform.forward;
            float speed = Vector3.Dot(velocity, forward) + push / mass * dt;
            float slowing = brake / mass * dt;
            speed = Mathf.Abs(speed) > slowing ? speed - Mathf.Sign(speed) * slowing : 0;
            float wheelBase = fronts > 0 && fronts < wheels.Length ? front / fronts - rear / (wheels.Length - fronts) : 2f;
            float turn = fronts > 0 ? speed * (float)Math.Tan(steer / fronts * Mathf.Deg2Rad) / wheelBase * Mathf.Rad2Deg * dt : 0;
            transform.rotation = Quaternion.Euler(0, turn, 0) * transform.rotation;
            velocity = transform.forward * speed + Vector3.up * velocity.y;
            return true;
        }

        // A falling body stops on the highest collider top below its old centre that it meets;
        // a body on its wheels rolls on.
        private void Land(Collider own, Bounds before, bool rolling)
        {
            Bounds now = own != null ? own.bounds : new Bounds(position, Vector3.zero);
            float bottom = now.min.y;
            float? top = null;
            foreach (Collider other in Host.Live(Host.colliders))
            {
                if (!other.enabled || other.isTrigger || other == own || other.transform.IsChildOf(transform) || other is WheelCollider)
                {
                    continue;
                }
                Bounds b = other.bounds;
                bool overXZ = now.min.x <= b.max.x && now.max.x >= b.min.x && now.min.z <= b.max.z && now.max.z >= b.min.z;
                if (overXZ && b.max.y <= before.center.y && b.max.y > bottom && (top == null || b.max.y > top))
                {
                    top = b.max.y;
                }
            }
            if (top != null)
            {
                // Resting on the collider: no more fall, and friction slows what slides or turns.
                transform.position += Vector3.up * (top.Value - bottom);
                float slowing = rolling ? 0 : Friction * Time.fixedDeltaTime;
                Vector3 sliding = new Vector3(velocity.x, 0, velocity.z);
                velocity = sliding.magnitude > slowing ? sliding - sliding.normalized * slowing : Vector3.zero;
                angularVelocity = angularVelocity.magnitude > slowing ? angularVelocity - angularVelocity.normalized * slowing : Vector3.zero;
            }
        }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);

        private static readonly HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        private static bool Cast(Vector3 origin, Vector3 direction, float radius, out RaycastHit hit, float maxDistance, int layerMask)
        {
            hit = default;
            Vector3 dir = direction.normalized;
            bool found = false;
            foreach (Collider c in Host.Live(Host.colliders))
            {
                if (!c.enabled || (layerMask & (1 << c.gameObject.layer)) == 0 || c is WheelCollider)
                {
                    continue;
                }
                Bounds b = c.bounds;
                // The box grows by the radius on every side, so near an edge or corner a sphere
                // can count as hitting where Unity's rounded sweep would pass by.
                b.size += Vector3.one * (radius * 2);
                if (Enter(origin, dir, b, out float t, out Vector3 normal) && t <= maxDistance && (!found || t < hit.distance))
                {
                    found = true;
                    hit = new RaycastHit { collider = c, distance = t, normal = normal, point = origin + dir * t - normal * radius };
                }
            }
            return found;
        }

        // Where a ray starting outside a box enters it; a ray from inside does not hit it.
        private static bool Enter(Vector3 o, Vector3 d, Bounds b, out float t, out Vector3 normal)
        {
            float tMin = 0, tMax = float.MaxValue;
            normal = Vector3.zero;
            t = 0;
            float[] origin = { o.x, o.y, o.z }, dir = { d.x, d.y, d.z };
            float[] lo = { b.min.x, b.min.y, b.min.z }, hi = { b.max.x, b.max.y, b.max.z };
            bool inside = true;
            for (int i = 0; i < 3; i++)
            {
                if (origin[i] < lo[i] || origin[i] > hi[i])
                {
                    inside = false;
                }
                if (Math.Abs(dir[i]) < 1e-8f)
                {
                    if (origin[i] < lo[i] || origin[i] > hi[i])
                    {
                        return false;
                    }
                    continue;
                }
                float t1 = (lo[i] - origin[i]) / dir[i], t2 = (hi[i] - origin[i]) / dir[i];
                float near = Math.Min(t1, t2), far = Math.Max(t1, t2);
                if (near > tMin)
                {
                    tMin = near;
                    float[] n = new float[3];
                    n[i] = dir[i] > 0 ? -1 : 1;
                    normal = new Vector3(n[0], n[1], n[2]);
                }
                tMax = Math.Min(tMax, far);
                if (tMin > tMax)
                {
                    return false;
                }
            }
            t = tMin;
            return !inside;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            return Cast(origin, direction, 0, out _, maxDistance, layerMask);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            return Cast(origin, direction, 0, out hitInfo, maxDistance, layerMask);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            return Cast(ray.origin, ray.direction, 0, out hitInfo, maxDistance, layerMask);
        }

        public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            return Cast(origin, direction, radius, out hitInfo, maxDistance, layerMask);
        }

        public static bool SphereCast(Ray ray, float radius, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            return Cast(ray.origin, ray.direction, radius, out hitInfo, maxDistance, layerMask);
        }

        public static bool CheckSphere(Vector3 position, float radius, int layerMask = DefaultRaycastLayers)
        {
            foreach (Collider c in Host.Live(Host.colliders))
            {
                if (!c.enabled || (layerMask & (1 << c.gameObject.layer)) == 0 || c is WheelCollider)
                {
                    continue;
                }
                Bounds b = c.bounds;
                Vector3 lo = b.min, hi = b.max;
                Vector3 nearest = new Vector3(Mathf.Clamp(position.x, lo.x, hi.x), Mathf.Clamp(position.y, lo.y, hi.y), Mathf.Clamp(position.z, lo.z, hi.z));
                if (Vector3.Distance(nearest, position) <= radius)
                {
                    return true;
                }
            }
            return false;
        }

        internal static void Simulate(float dt)
        {
            foreach (Rigidbody body in Host.Live(Host.bodies))
            {
                body.Step(dt);
            }
            List<Collider> live = new List<Collider>();
            foreach (Collider c in Host.Live(Host.colliders))
            {
                if (c.enabled && !(c is WheelCollider))
                {
                    live.Add(c);
                }
            }
            HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
            foreach (Collider trigger in live)
            {
                if (!trigger.isTrigger)
                {
                    continue;
                }
                foreach (Collider other in live)
                {
                    if (other.isTrigger && other.id < trigger.id)
                    {
                        continue;
                    }
                    // Any overlapping pair counts here, unlike Unity, which sends trigger messages
                    // only when at least one of the two colliders has a rigidbody.
                    if (other != trigger && other.gameObject != trigger.gameObject && trigger.bounds.Intersects(other.bounds))
                    {
                        now.Add((trigger, other));
                    }
                }
            }
            // Only enter and exit messages are sent in this stub; Unity also sends OnTriggerStay
            // on each physics step while a pair keeps overlapping.
            foreach ((Collider trigger, Collider other) in now)
            {
                if (!touching.Contains((trigger, other)))
                {
                    Host.Send(trigger.gameObject, "OnTriggerEnter", other);
                    Host.Send(other.gameObject, "OnTriggerEnter", trigger);
                }
            }
            foreach ((Collider trigger, Collider other) in touching)
            {
                if (!now.Contains((trigger, other)) && !trigger.destroyed && !other.destroyed)
                {
                    Host.Send(trigger.gameObject, "OnTriggerExit", other);
                    Host.Send(other.gameObject, "OnTriggerExit", trigger);
                }
            }
            touching.Clear();
            touching.UnionWith(now);
        }

        internal static void Reset()
        {
            touching.Clear();
        }
    }
}
