// Stand-in for the Unity engine: plain box physics, ray casts and the camera's rays.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public Vector3 angularVelocity;
        public bool useGravity = true;
        public float mass = 1f;
        public bool freezeRotation;
        public void AddForce(Vector3 force) => velocity += force / mass * Time.deltaTime;
    }

    public class Collider : Component
    {
        public bool enabled = true;
        internal virtual Vector3 Center => Vector3.zero;
        internal virtual Vector3 Size => new Vector3(1, 1, 1);

        /// <summary>
        /// Gives an axis-aligned box that ignores the transform's rotation, unlike Unity, where a
        /// collider turns with its object.
        /// </summary>
        internal (Vector3 min, Vector3 max) Bounds()
        {
            Vector3 s = transform.localScale, c = Center, z = Size;
            Vector3 mid = transform.position + new Vector3(c.x * s.x, c.y * s.y, c.z * s.z);
            Vector3 half = new Vector3(Math.Abs(z.x * s.x), Math.Abs(z.y * s.y), Math.Abs(z.z * s.z)) / 2;
            return (mid - half, mid + half);
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = new Vector3(1, 1, 1);
        internal override Vector3 Center => center;
        internal override Vector3 Size => size;
    }

    public class Collision
    {
        public GameObject gameObject { get; internal set; }
    }

    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
    }

    public struct RaycastHit
    {
        public Transform transform;
        public Vector3 point;
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;

        /// <summary>
        /// Does not check the Camera's enabled flag, unlike Unity, which returns the first enabled
        /// camera tagged MainCamera.
        /// </summary>
        public static Camera main => Engine.objects.Where(g => g.tag == "MainCamera" && g.activeInHierarchy && !g.destroyed)
            .Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null);

        public Ray ScreenPointToRay(Vector3 p)
        {
            float t = MathF.Tan(fieldOfView * Mathf.Deg2Rad / 2);
            float h = Screen.height / 2f;
            var local = new Vector3((p.x - Screen.width / 2f) / h * t, (p.y - h) / h * t, 1);
            // The ray starts at the camera's position, while Unity starts it on the near clip
            // plane.
            return new Ray(transform.position, transform.rotation * local);
        }
    }

    public static class Physics
    {
        public const float gravity = -9.81f;
        internal static readonly HashSet<(Collider, Collider)> ignored = new HashSet<(Collider, Collider)>();
        internal static readonly HashSet<(Collider, Collider)> contacts = new HashSet<(Collider, Collider)>();

        public static void IgnoreCollision(Collider a, Collider b)
        {
            ignored.Add((a, b));
            ignored.Add((b, a));
        }

        static List<Collider> Colliders() => Engine.objects.Where(g => g.activeInHierarchy && !g.destroyed)
            .SelectMany(g => g.GetComponents<Collider>()).Where(c => c.enabled).ToList();

        static bool Overlap((Vector3 min, Vector3 max) a, (Vector3 min, Vector3 max) b) =>
            a.min.x < b.max.x && a.max.x > b.min.x && a.min.y < b.max.y && a.max.y > b.min.y && a.min.z < b.max.z && a.max.z > b.min.z;

        internal static void Step(float dt)
        {
            foreach (Rigidbody rb in Engine.objects.Where(g => g.activeInHierarchy && !g.destroyed).SelectMany(g => g.GetComponents<Rigidbody>()).ToList())
            {
                if (rb.useGravity) rb.velocity += new Vector3(0, gravity * dt, 0);
                rb.transform.position += rb.velocity * dt;
            }
            List<Collider> all = Colliders();
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < all.Count; i++)
                for (int j = i + 1; j < all.Count; j++)
                {
                    Collider a = all[i], b = all[j];
                    Rigidbody ra = a.GetComponent<Rigidbody>(), rb = b.GetComponent<Rigidbody>();
                    if ((ra == null && rb == null) || a.gameObject == b.gameObject || ignored.Contains((a, b))) continue;
                    if (!Overlap(a.Bounds(), b.Bounds())) continue;
                    now.Add((a, b));
                    if (ra == null) Rest(rb, b, a);
                    if (rb == null) Rest(ra, a, b);
                }
            // Only OnCollisionEnter is sent, never OnCollisionStay or OnCollisionExit as in Unity.
            // Two overlapping rigidbodies are never pushed apart here, while Unity resolves such
            // contacts.
            foreach (var (a, b) in now.Where(p => !contacts.Contains(p)).ToList())
            {
                if (a.destroyed || b.destroyed) continue;
                Engine.SendAll(a.gameObject, "OnCollisionEnter", new Collision { gameObject = b.gameObject });
                Engine.SendAll(b.gameObject, "OnCollisionEnter", new Collision { gameObject = a.gameObject });
            }
            contacts.Clear();
            contacts.UnionWith(now);
        }

        // A body that overlaps a static collider is set on top of it, its fall stopped.
        static void Rest(Rigidbody body, Collider mine, Collider floor)
        {
            float lift = floor.Bounds().max.y - mine.Bounds().min.y;
            body.transform.position += new Vector3(0, lift, 0);
            if (body.velocity.y < 0) body.velocity = new Vector3(body.velocity.x, 0, body.velocity.z);
        }

        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance)
        {
            hit = default;
            float best = maxDistance;
            foreach (Collider c in Colliders())
            {
                var (min, max) = c.Bounds();
                // Since near starts at 0, a ray beginning inside a box hits that box at its
                // origin, unlike Unity, which skips colliders that contain the ray's start.
                float near = 0, far = best;
                bool miss = false;
                for (int k = 0; k < 3 && !miss; k++)
                {
                    float o = k == 0 ? ray.origin.x : k == 1 ? ray.origin.y : ray.origin.z;
                    float d = k == 0 ? ray.direction.x : k == 1 ? ray.direction.y : ray.direction.z;
                    float lo = k == 0 ? min.x : k == 1 ? min.y : min.z, hi = k == 0 ? max.x : k == 1 ? max.y : max.z;
                    if (MathF.Abs(d) < 1e-9f) { miss = o < lo || o > hi; continue; }
                    float t1 = (lo - o) / d, t2 = (hi - o) / d;
                    near = MathF.Max(near, MathF.Min(t1, t2));
                    far = MathF.Min(far, MathF.Max(t1, t2));
                    miss = near > far;
                }
                if (miss || near >= best) continue;
                best = near;
                hit = new RaycastHit { transform = c.transform, point = ray.origin + ray.direction * near };
            }
            return hit.transform != null;
        }
    }
}
