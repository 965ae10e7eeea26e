using UnityEngine;

namespace BelvoTix
{
    /// <summary>
    /// A practice turret of the Training scene: one shell in its blast destroys it.
    /// </summary>
    public class TrainingTurret : MonoBehaviour
    {
        public void Dead()
        {
            Destroy(gameObject);
        }
    }
}
