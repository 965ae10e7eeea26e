// Stand-in for UnityEngine.Rigidbody (Unity engine): velocity moved by Physics.Step, with gravity and explosion pushes.
namespace UnityEngine
{
    public class Rigidbody : Component
    {
        public Vector3 velocity { get; set; } = Vector3.zero;
        public bool isKinematic { get; set; }
        public bool useGravity { get; set; } = true;
        public float mass { get; set; } = 1f;

        // Unity's ForceMode.Force push, falling off linearly to nothing at the radius; the modifier lowers its origin.
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier)
        {
            Vector3 from = explosionPosition - new Vector3(0f, upwardsModifier, 0f);
            Vector3 dir = transform.position - from;
            float distance = dir.magnitude;
            if (isKinematic || (explosionRadius > 0f && distance > explosionRadius)) return;
            float falloff = explosionRadius > 0f ? 1f - distance / explosionRadius : 1f;
            velocity = velocity + dir.normalized * (explosionForce * falloff / mass * Time.fixedDeltaTime);
        }

        public void Sleep() { velocity = Vector3.zero; }
    }
}
