// Stand-in for UnityEngine.LayerMask (Unity engine): the game's layer names on fixed indices.
using System.Collections.Generic;

namespace UnityEngine
{
    public struct LayerMask
    {
        // The layers the game scripts name, on Unity's user layer slots from 8 up.
        private static readonly Dictionary<string, int> layers = new Dictionary<string, int>
        {
            { "Default", 0 }, { "Players", 8 }, { "Projectiles", 9 }, { "Powerups", 10 },
            { "DestructibleHazards", 11 }, { "Decorations", 12 }, { "Plane", 13 },
        };

        public static int NameToLayer(string layerName)
        {
            int layer;
            return layerName != null && layers.TryGetValue(layerName, out layer) ? layer : -1;
        }

        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (string name in layerNames)
            {
                int layer = NameToLayer(name);
                if (layer >= 0) mask |= 1 << layer;
            }
            return mask;
        }
    }
}
