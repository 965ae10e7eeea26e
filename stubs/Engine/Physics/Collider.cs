// Stand-in for UnityEngine.Collider and BoxCollider (Unity engine): a plain box from the object's transform, for overlaps.
namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }

        // The rigidbody on this object or the nearest parent, as Unity attaches it.
        internal Rigidbody body { get { return GetComponentInParent<Rigidbody>(); } }

        // Local box of a collider without its own size: a unit cube, so the object's scale gives its size.
        internal virtual Vector3 localCenter { get { return Vector3.zero; } }
        internal virtual Vector3 localSize { get { return Vector3.one; } }

        // World axis-aligned box around the (possibly rotated) local box.
        internal void GetBox(out Vector3 min, out Vector3 max)
        {
            Vector3 half = Vector3.Scale(localSize, transform.lossyScale) * 0.5f;
            Quaternion rot = transform.rotation;
            Vector3 r = rot * new Vector3(half.x, 0f, 0f), u = rot * new Vector3(0f, half.y, 0f), f = rot * new Vector3(0f, 0f, half.z);
            Vector3 ext = new Vector3(System.Math.Abs(r.x) + System.Math.Abs(u.x) + System.Math.Abs(f.x),
                System.Math.Abs(r.y) + System.Math.Abs(u.y) + System.Math.Abs(f.y),
                System.Math.Abs(r.z) + System.Math.Abs(u.z) + System.Math.Abs(f.z));
            Vector3 c = transform.TransformPoint(localCenter);
            min = c - ext;
            max = c + ext;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; } = Vector3.zero;
        public Vector3 size { get; set; } = Vector3.one;

        internal override Vector3 localCenter { get { return center; } }
        internal override Vector3 localSize { get { return size; } }
    }
}
