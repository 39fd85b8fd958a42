// Stand-in for the Unity engine's physics: every collider is taken as a sphere round its object's
// position, queries skip triggers, and a ray that starts inside a collider does not hit it. A
// Rigidbody moves by its velocity each physics step and is told when it enters or leaves a trigger.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct LayerMask
    {
        public int value;

        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };
    }

    public struct Ray
    {
        public Vector3 origin, direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction.normalized;
        }
    }

    public struct RaycastHit
    {
        public Collider collider;
        public Vector3 point;
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        public float radius = 0.5f;

        internal bool Overlaps(Vector3 centre, float otherRadius) => Vector3.Distance(transform.position, centre) < radius + otherRadius;
    }

    public class CapsuleCollider : Collider { }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public float mass = 1;
        internal HashSet<Collider> triggers = new HashSet<Collider>();

        // A force applied for one physics step.
        public void AddForce(Vector3 force) => velocity += force / mass * Time.deltaTime;
        public void MovePosition(Vector3 position) => transform.position = position;
    }

    public static class Physics
    {
        const int DefaultRaycastLayers = ~(1 << 2);

        static IEnumerable<Collider> Solid(int layerMask) =>
            Engine.Active<Collider>().Where(c => c.enabled && !c.isTrigger && (layerMask & (1 << c.gameObject.layer)) != 0);

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask) =>
            Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask);

        /// <summary>
        /// Triggers are never hit here, while Unity's raycasts hit triggers by default unless
        /// queriesHitTriggers is turned off.
        /// </summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            hitInfo = new RaycastHit();
            Vector3 d = direction.normalized;
            float nearest = maxDistance;
            foreach (Collider c in Solid(layerMask))
            {
                Vector3 fromCentre = origin - c.transform.position;
                float b = Vector3.Dot(fromCentre, d);
                float discriminant = b * b - Vector3.Dot(fromCentre, fromCentre) + c.radius * c.radius;
                float distance = -b - (float)System.Math.Sqrt(discriminant);
                if (fromCentre.magnitude > c.radius && discriminant >= 0 && distance >= 0 && distance <= nearest)
                {
                    nearest = distance;
                    hitInfo = new RaycastHit { collider = c, point = origin + d * distance };
                }
            }
            return hitInfo.collider != null;
        }

        // Every collider that a sphere swept from origin along direction touches.
        public static RaycastHit[] SphereCastAll(Vector3 origin, float radius, Vector3 direction, float maxDistance, int layerMask)
        {
            var hits = new List<RaycastHit>();
            foreach (Collider c in Solid(layerMask))
            {
                float along = Mathf.Clamp(Vector3.Dot(c.transform.position - origin, direction.normalized), 0, maxDistance);
                Vector3 closest = origin + direction.normalized * along;
                if (Vector3.Distance(c.transform.position, closest) <= radius + c.radius)
                    hits.Add(new RaycastHit { collider = c, point = closest });
            }
            return hits.ToArray();
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = DefaultRaycastLayers) =>
            Solid(layerMask).Where(c => c.Overlaps(position, radius)).ToArray();

        internal static void Step()
        {
            foreach (Rigidbody body in Engine.Active<Rigidbody>())
            {
                // No gravity is added, unlike a Unity Rigidbody, whose useGravity is on by
                // default.
                body.transform.position += body.velocity * Time.deltaTime;
                Collider own = body.GetComponent<Collider>();
                var now = Engine.Active<Collider>().Where(c => own && own.enabled && c.enabled && c.isTrigger && c != own && c.Overlaps(own.transform.position, own.radius)).ToHashSet();
                foreach (Collider entered in now.Except(body.triggers))
                    body.gameObject.SendMessage("OnTriggerEnter", entered);
                foreach (Collider left in body.triggers.Except(now))
                    body.gameObject.SendMessage("OnTriggerExit", left);
                body.triggers = now;
            }
        }
    }
}
