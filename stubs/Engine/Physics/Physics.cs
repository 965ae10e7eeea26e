// Stand-in for UnityEngine.Physics (Unity engine): rigidbody motion, box overlaps sending the trigger and
// collision messages, and OverlapSphere/SphereCastAll against the same boxes.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public static partial class Physics
    {
        // The game is tuned for 25 down: shells are aimed with g = 25 (MathUtils.GetVelocity).
        public static Vector3 gravity { get; set; } = new Vector3(0f, -25f, 0f);

        // Two colliders, in either order.
        private struct Pair : IEquatable<Pair>
        {
            public readonly Collider a, b;
            public Pair(Collider a, Collider b) { this.a = a; this.b = b; }
            public bool Equals(Pair o)
            {
                return (ReferenceEquals(a, o.a) && ReferenceEquals(b, o.b)) || (ReferenceEquals(a, o.b) && ReferenceEquals(b, o.a));
            }
            public override bool Equals(object o) { return o is Pair p && Equals(p); }
            public override int GetHashCode() { return RuntimeHelpers.GetHashCode(a) ^ RuntimeHelpers.GetHashCode(b); }
        }

        // Pairs touching after the last step, and pairs told to ignore each other.
        private static HashSet<Pair> touching = new HashSet<Pair>();
        private static readonly HashSet<Pair> ignored = new HashSet<Pair>();

        // Layer pairs that never touch (the project's layer collision matrix).
        private static readonly HashSet<int> ignoredLayers = new HashSet<int>();
        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            int key = Math.Min(layer1, layer2) * 32 + Math.Max(layer1, layer2);
            if (ignore) ignoredLayers.Add(key); else ignoredLayers.Remove(key);
        }

        public static void IgnoreCollision(Collider collider1, Collider collider2, bool ignore)
        {
            if (collider1 == null || collider2 == null) return;
            var key = new Pair(collider1, collider2);
            if (ignore) { ignored.Add(key); touching.Remove(key); }
            else ignored.Remove(key);
        }

        // Enabled colliders on active objects.
        private static List<Collider> Live()
        {
            return Engine.ActiveComponents<Collider>().Where(c => c.enabled).ToList();
        }

        private static bool Alive(Collider c) { return c && c.enabled && c.gameObject.activeInHierarchy; }

        public static Collider[] OverlapSphere(Vector3 position, float radius)
        {
            return Live().Where(c => DistanceToBox(c, position) <= radius).ToArray();
        }

        // The mask is not applied: the host's scene table need not give its objects the game's layers.
        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask)
        {
            return OverlapSphere(position, radius);
        }

        // A sphere swept along the ray hits every box that the segment passes within radius of (box grown by radius).
        public static RaycastHit[] SphereCastAll(Ray ray, float radius, float maxDistance)
        {
            var hits = new List<RaycastHit>();
            Vector3 d = ray.direction.normalized;
            foreach (Collider c in Live())
            {
                Vector3 min, max;
                c.GetBox(out min, out max);
                float enter = 0f, exit = maxDistance;
                if (Slab(ray.origin.x, d.x, min.x - radius, max.x + radius, ref enter, ref exit)
                    && Slab(ray.origin.y, d.y, min.y - radius, max.y + radius, ref enter, ref exit)
                    && Slab(ray.origin.z, d.z, min.z - radius, max.z + radius, ref enter, ref exit))
                    hits.Add(new RaycastHit { collider = c });
            }
            return hits.ToArray();
        }

        private static bool Slab(float origin, float dir, float min, float max, ref float enter, ref float exit)
        {
            if (System.Math.Abs(dir) < 1e-8f) return origin >= min && origin <= max;
            float t1 = (min - origin) / dir, t2 = (max - origin) / dir;
            enter = System.Math.Max(enter, System.Math.Min(t1, t2));
            exit = System.Math.Min(exit, System.Math.Max(t1, t2));
            return enter <= exit;
        }

        private static float DistanceToBox(Collider c, Vector3 p)
        {
            Vector3 min, max;
            c.GetBox(out min, out max);
            Vector3 closest = new Vector3(Clamp(p.x, min.x, max.x), Clamp(p.y, min.y, max.y), Clamp(p.z, min.z, max.z));
            return Vector3.Distance(p, closest);
        }

        private static float Clamp(float v, float min, float max) { return v < min ? min : v > max ? max : v; }

        static partial void Step(float dt)
        {
            // Move: velocity, gravity, and a plain ground at y = 0 with Unity's default friction (0.6).
            foreach (Rigidbody rb in Engine.ActiveComponents<Rigidbody>())
            {
                if (rb.isKinematic) continue;
                Vector3 v = rb.velocity;
                if (rb.useGravity) v = v + gravity * dt;
                Vector3 p = rb.transform.position + v * dt;
                if (p.y < 0f)
                {
                    p.y = 0f;
                    v.y = 0f;
                    float speed = new Vector3(v.x, 0f, v.z).magnitude, slow = 0.6f * gravity.magnitude * dt;
                    v = speed > slow ? v * ((speed - slow) / speed) : Vector3.zero;
                }
                rb.velocity = v;
                rb.transform.position = p;
            }

            // Touch: boxes that overlap now, against those that overlapped after the last step.
            List<Collider> live = Live();
            var min = new Vector3[live.Count];
            var max = new Vector3[live.Count];
            for (int i = 0; i < live.Count; i++) live[i].GetBox(out min[i], out max[i]);
            ignored.RemoveWhere(p => !p.a || !p.b);
            var now = new HashSet<Pair>();
            for (int i = 0; i < live.Count; i++)
            {
                for (int j = i + 1; j < live.Count; j++)
                {
                    Vector3 amin = min[i], amax = max[i], bmin = min[j], bmax = max[j];
                    if (amin.x > bmax.x || bmin.x > amax.x || amin.y > bmax.y || bmin.y > amax.y || amin.z > bmax.z || bmin.z > amax.z)
                        continue;
                    Collider a = live[i], b = live[j];
                    var key = new Pair(a, b);
                    // A message handled earlier in this loop may have switched one of them off.
                    if (!Alive(a) || !Alive(b) || a.gameObject == b.gameObject || ignored.Contains(key)
                        || ignoredLayers.Contains(Math.Min(a.gameObject.layer, b.gameObject.layer) * 32 + Math.Max(a.gameObject.layer, b.gameObject.layer))) continue;
                    Rigidbody ra = a.body;
                    if (ra != null && ra == b.body) continue;
                    now.Add(key);
                    Vector3 point = new Vector3((System.Math.Max(amin.x, bmin.x) + System.Math.Min(amax.x, bmax.x)) / 2f,
                        (System.Math.Max(amin.y, bmin.y) + System.Math.Min(amax.y, bmax.y)) / 2f,
                        (System.Math.Max(amin.z, bmin.z) + System.Math.Min(amax.z, bmax.z)) / 2f);
                    Send(a, b, touching.Contains(key) ? "Stay" : "Enter", point);
                }
            }
            // As in Unity, a pair ended by a disable, deactivation or destroy gets no Exit; a pair that moved apart does.
            var liveSet = new HashSet<Collider>(live);
            foreach (var key in touching)
            {
                if (!now.Contains(key) && liveSet.Contains(key.a) && liveSet.Contains(key.b) && Alive(key.a) && Alive(key.b))
                    Send(key.a, key.b, "Exit", Vector3.zero);
            }
            touching = now;
        }

        // OnTrigger<phase>(Collider) when either is a trigger, else OnCollision<phase>(Collision), to both sides.
        private static void Send(Collider a, Collider b, string phase, Vector3 point)
        {
            bool trigger = a.isTrigger || b.isTrigger;
            Tell(a, trigger ? "OnTrigger" + phase : "OnCollision" + phase, trigger ? (object)b : new Collision(HitObject(b), point));
            Tell(b, trigger ? "OnTrigger" + phase : "OnCollision" + phase, trigger ? (object)a : new Collision(HitObject(a), point));
        }

        private static GameObject HitObject(Collider c)
        {
            Rigidbody rb = c.body;
            return rb != null ? rb.gameObject : c.gameObject;
        }

        // Every MonoBehaviour on the collider's object, and on its rigidbody's object when that is a parent.
        private static void Tell(Collider c, string message, object arg)
        {
            var targets = new List<GameObject> { c.gameObject };
            Rigidbody rb = c.body;
            if (rb != null && rb.gameObject != c.gameObject) targets.Add(rb.gameObject);
            foreach (GameObject go in targets)
            {
                foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
                {
                    if (mb) Engine.Call(mb, message, arg);
                }
            }
        }
    }
}
