using UnityEngine;

namespace BelvoTix
{
    /// <summary>
    /// The Royale safe-zone circle (tag "SafePlace"). Its position is the centre and r the radius;
    /// RoyaleController sets r when it rebuilds the circle smaller, and the minimap draws it from r.
    /// </summary>
    public class SafePlace : MonoBehaviour
    {
        [System.NonSerialized]
        public float r;

        private void Start()
        {
            // A circle spawned over the network arrives without r, so it takes the first radius.
            if (r == 0)
            {
                r = RoyaleController.DEFAULT_SAFE_RADIUS;
            }
        }
    }
}
