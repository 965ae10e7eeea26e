// Stand-in for UnityEngine.Collision, ContactPoint and RaycastHit (Unity engine): what physics messages and casts hand back.
namespace UnityEngine
{
    public class Collision
    {
        internal Collision(GameObject gameObject, Vector3 point)
        {
            this.gameObject = gameObject;
            contacts = new[] { new ContactPoint { point = point } };
        }

        // The object hit: its rigidbody's object if it has one, else the collider's, as in Unity.
        public GameObject gameObject { get; }
        public ContactPoint[] contacts { get; }
    }

    public struct ContactPoint
    {
        public Vector3 point { get; internal set; }
    }

    public struct RaycastHit
    {
        internal Collider collider;
        public Transform transform { get { return collider != null ? collider.transform : null; } }
    }
}
