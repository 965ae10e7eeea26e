/*
 * Drops Mine objects under a tank at a fixed interval, only on the tank's owning client. Each mine
 * gets MineDamage and the parent tank as parentObj. Mine uses parentObj to skip its own tank when
 * triggering and exploding, and to pass that tank's Unit as the damage source.
 */
using ObteZo;
using UnityEngine;

namespace BelvoTix
{
    /// <summary>
    /// Placed under a tank; only the owning client drops a Mine at its position every
    /// GeneratorInterval seconds.
    /// </summary>
    public class MineGenerator : MonoBehaviour
    {
        public GameObject minePerfab;
        public float GeneratorInterval { get; set; }
        public int MineDamage { get; set; }
        private void Start()
        {
            if (transform.parent != null)
            {
                var tank = transform.parent.GetComponent<Tank>();
                if (tank != null && tank.rangerView != null && tank.rangerView.isMine)
                {
                    // A delay of 0 drops the first mine at once. GeneratorInterval is read only
                    // here, so it must be set before Start; later changes leave the repeat rate
                    // unchanged.
                    InvokeRepeating("GeneratorMine", 0, GeneratorInterval);
                }
            }
        }
        private void GeneratorMine()
        {
            // The prefab is spawned by name, so minePerfab's name must match what ObteZowork can
            // instantiate.
            GameObject obj = ObteZowork.InstantiateSceneObject(minePerfab.name, transform.position);

            var mine = obj.GetComponent<Mine>();
            mine.damage = MineDamage;
            mine.parentObj = transform.parent.gameObject;
        }
    }
}
