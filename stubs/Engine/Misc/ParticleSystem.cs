// Stand-in for UnityEngine.ParticleSystem (Unity engine): no particles, it records whether it plays. An effect whose
// stop action destroys it (lifetime > 0, set by the host's table) takes its object away that long after it appears.
namespace UnityEngine
{
    public class ParticleSystem : MonoBehaviour
    {
        public float lifetime;
        public bool isPlaying { get; private set; }

        private void Start() { if (lifetime > 0f) Destroy(gameObject, lifetime); }

        public void Play() { isPlaying = true; }
        public void Stop() { Stop(true); }
        public void Stop(bool withChildren)
        {
            isPlaying = false;
            if (!withChildren) return;
            foreach (ParticleSystem child in GetComponentsInChildren<ParticleSystem>(true))
                child.isPlaying = false;
        }
    }
}
