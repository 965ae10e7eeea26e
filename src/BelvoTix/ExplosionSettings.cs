using System;

namespace BelvoTix
{
    /// <summary>
    /// Explosion tuning set on shells, tanks and bomb points: the radius of the logical explosion,
    /// the radius and force of the push on PhysicsAffected bodies, and how hard the screen shakes.
    /// </summary>
    [Serializable]
    public class ExplosionSettings
    {
        public float explosionRadius = 5f;
        public float physicsRadius = 5f;
        public float physicsForce = 20f;
        public float shakeMagnitude = 0.5f;
    }
}
