// Stand-in for the Unity engine's physics: rigidbodies under gravity held up by the field plane
// y = 0, sphere and box colliders, trigger and collision messages when a rigidbody's collider
// starts to overlap another enabled collider, and the velocity reflected off solid ones with a
// bounciness of 0.6 (a full reflection and the ball's own 30% speed-up would grow without end).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityStandIn;

namespace UnityEngine
{
    public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

    [Flags]
    public enum RigidbodyConstraints { None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezePosition = 14 }

    public class Rigidbody : Component
    {
        internal readonly HashSet<Collider> touching = new HashSet<Collider>();
        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }
        public float mass { get; set; } = 1;
        public float sleepVelocity { get; set; }
        public float sleepAngularVelocity { get; set; }
        public RigidbodyConstraints constraints { get; set; }
        public Vector3 position { get => transform.position; set => transform.position = value; }
        public void MovePosition(Vector3 p) => position = p;

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            // The velocity changes at once, using the frame's deltaTime, unlike Unity, which
            // applies forces in its next physics step and integrates Force and Acceleration over
            // the fixed timestep.
            float dt = Time.deltaTime;
            switch (mode)
            {
                case ForceMode.Impulse: velocity += force / mass; break;
                case ForceMode.VelocityChange: velocity += force; break;
                case ForceMode.Acceleration: velocity += force * dt; break;
                default: velocity += force * dt / mass; break;
            }
        }
    }

    public class SpringJoint : Component { }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
        internal bool Live => enabled && !destroyed && gameObject.activeInHierarchy;
    }

    public class SphereCollider : Collider
    {
        public float radius { get; set; } = 0.5f;
        internal float WorldRadius { get { Vector3 s = transform.lossyScale; return radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z))); } }
    }

    /// <summary>Axis-aligned in the world: the game's walls are not turned.</summary>
    public class BoxCollider : Collider
    {
        public Vector3 size { get; set; } = Vector3.one;
        internal Vector3 HalfSize { get { Vector3 s = Vector3.Scale(size, transform.lossyScale) * 0.5f; return new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)); } }
    }

    public class Collision
    {
        public Collider collider { get; internal set; }
        public Vector3 impactForceSum { get; internal set; }
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);
        const float MaxMove = 0.01f, Bounciness = 0.6f;

        internal static void Step(float dt)
        {
            if (dt <= 0) return;
            var bodies = Engine.components.OfType<Rigidbody>().Where(b => b.gameObject.activeInHierarchy).ToList();
            var colliders = Engine.components.OfType<Collider>().ToList();
            foreach (Rigidbody body in bodies)
            {
                Collider own = body.GetComponent<Collider>();
                int steps = Math.Clamp((int)Math.Ceiling(body.velocity.magnitude * dt / MaxMove), 1, 500);
                for (int i = 0; i < steps && !body.destroyed; i++)
                {
                    Move(body, dt / steps);
                    Contacts(body, own, colliders);
                }
            }
        }

        static void Move(Rigidbody body, float dt)
        {
            // Only the whole FreezePosition mask stops a body, and freezing one or two axes has no
            // effect, unlike Unity, which holds each frozen axis on its own.
            if ((body.constraints & RigidbodyConstraints.FreezePosition) == RigidbodyConstraints.FreezePosition)
            {
                body.velocity = Vector3.zero;
                return;
            }
            body.velocity += gravity * dt;
            Vector3 p = body.position + body.velocity * dt;
            if (p.y < 0)
            {
                p.y = 0;
                Vector3 v = body.velocity;
                if (v.y < 0) body.velocity = new Vector3(v.x, 0, v.z);
            }
            body.position = p;
        }

        static void Contacts(Rigidbody body, Collider own, List<Collider> colliders)
        {
            if (own == null || !own.Live) { body.touching.Clear(); return; }
            foreach (Collider other in colliders)
            {
                if (other == own || other.gameObject == body.gameObject) continue;
                Vector3 normal = Vector3.up;
                if (!other.Live || !Overlap(own, other, out normal)) { body.touching.Remove(other); continue; }
                if (!body.touching.Add(other)) continue;
                if (own.isTrigger || other.isTrigger)
                {
                    SendToAll(body.gameObject, "OnTriggerEnter", other);
                    SendToAll(other.gameObject, "OnTriggerEnter", own);
                }
                else
                {
                    Vector3 before = body.velocity;
                    float into = Vector3.Dot(before, normal);
                    if (into < 0) body.velocity = before - (1 + Bounciness) * into * normal;
                    var collision = new Collision { collider = other, impactForceSum = (body.velocity - before) * body.mass };
                    // Only the moving body's behaviours get OnCollisionEnter, unlike Unity, which
                    // also sends it to the object that was hit.
                    SendToAll(body.gameObject, "OnCollisionEnter", collision);
                }
                if (body.destroyed) return;
            }
        }

        static void SendToAll(GameObject g, string message, object argument)
        {
            foreach (MonoBehaviour m in g.GetComponents<MonoBehaviour>())
                if (m.isActiveAndEnabled) Engine.Send(m, message, argument);
        }

        /// <summary>Spheres against spheres and boxes; the normal points from the other toward the body.</summary>
        static bool Overlap(Collider own, Collider other, out Vector3 normal)
        {
            normal = Vector3.up;
            if (own is not SphereCollider s) return false;
            Vector3 c = own.transform.position;
            float r = s.WorldRadius;
            if (other is SphereCollider o)
            {
                Vector3 d = c - other.transform.position;
                float sum = r + o.WorldRadius;
                if (d.sqrMagnitude >= sum * sum) return false;
                normal = d.normalized;
                return true;
            }
            if (other is BoxCollider b)
            {
                Vector3 center = other.transform.position, h = b.HalfSize;
                Vector3 q = new Vector3(Mathf.Clamp(c.x, center.x - h.x, center.x + h.x), Mathf.Clamp(c.y, center.y - h.y, center.y + h.y), Mathf.Clamp(c.z, center.z - h.z, center.z + h.z));
                Vector3 d = c - q;
                if (d.sqrMagnitude >= r * r) return false;
                if (d.sqrMagnitude > 1e-12f) { normal = d.normalized; return true; }
                Vector3 local = c - center;
                float px = h.x - Math.Abs(local.x), pz = h.z - Math.Abs(local.z);
                normal = px < pz ? new Vector3(Math.Sign(local.x), 0, 0) : new Vector3(0, 0, Math.Sign(local.z));
                return true;
            }
            return false;
        }
    }
}
