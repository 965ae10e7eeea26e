using UnityEngine;

namespace BelvoTix
{
    /// <summary>
    /// A spawned explosion effect.
    /// </summary>
    public class Explosion : MonoBehaviour
    {
        public void SetExplosionPos(Vector3 pos)
        {
            transform.position = pos;
        }
    }
}
