using UnityEngine;

namespace BelvoTix
{
    /// <summary>
    /// An effect that plays at a speed factor; ShieldBuff sets it so the effect lasts as long as the
    /// shield.
    /// </summary>
    public class Particle : MonoBehaviour
    {
        public float speed = 1f;
    }
}
