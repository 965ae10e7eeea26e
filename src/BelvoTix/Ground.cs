using System;
using UnityEngine;

namespace BelvoTix
{
    /// <summary>
    /// The scene's ground: holds the explosion effect prefabs in groups, and spawns effects.
    /// </summary>
    public class Ground : MonoBehaviour
    {
        public static Ground instance;

        public ExplosionGroup[] explosions;

        void Awake()
        {
            instance = this;
        }

        /// <summary>
        /// Spawns an effect from its prefab and returns it.
        /// </summary>
        public static GameObject CreateFX(GameObject prefab)
        {
            return Instantiate(prefab);
        }
    }

    /// <summary>
    /// A group of explosion prefabs of one kind; one is picked at random for variety.
    /// </summary>
    [Serializable]
    public class ExplosionGroup
    {
        public ExplosionPrefab[] explosions;
    }

    [Serializable]
    public class ExplosionPrefab
    {
        public Explosion prefab;

        public Explosion CreateExplosion()
        {
            return UnityEngine.Object.Instantiate(prefab);
        }
    }
}
