// Stand-in for Tanks.UI.TankRotator (Unity Tanks sample, outside library): the menu turntable that shows one
// tank model; only the members the game scripts call. It lives in src, not stubs/Engine, because it derives from
// the game's own BelvoTix.Utils.Singleton.
using BelvoTix.Utils;
using UnityEngine;

namespace Tanks.UI
{
    public class TankRotator : Singleton<TankRotator>
    {
        private GameObject model;

        // Shows the prefab's model on the turntable in place of the one shown before, and returns it.
        public GameObject ChangeTankModel(GameObject prefab)
        {
            if (model != null)
            {
                Destroy(model);
            }
            model = Instantiate(prefab, transform);
            return model;
        }
    }
}
