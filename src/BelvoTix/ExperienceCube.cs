/*
 * An experience pickup that spins at 130 degrees per second about world Y. Once a PropMoveHandle
 * names a target, it closes in at 20 units per second. Within 1 unit, it scales ExperienceValue by
 * the tank's ExperienceSpeed and credits experience and score to a tank tagged "Tank". It then
 * shows the pick-up effect, leaves the controller's experienceCubes list and destroys itself.
 * Unlike the buff props, it makes no rangerView ownership check.
 */
namespace BelvoTix
{
    using ObteZo;
    using UnityEngine;

    public class ExperienceCube : MonoBehaviour
    {
        /// <summary>
        /// Defaults to BASE_EXPERIENCE_VALUE, 10, before any scaling.
        /// </summary>
        public int ExperienceValue = BASE_EXPERIENCE_VALUE;
        public GameObject spawnFX;
        private ControllerBase cb;
        public const int BASE_EXPERIENCE_VALUE = 10;
        public PropMoveHandle handle;

        private void Start()
        {
            cb = GameObject.Find("Controller").GetComponent<ControllerBase>();
        }
        void Update()
        {
            transform.Rotate(0, Time.deltaTime * 130, 0, Space.World);
            if (handle != null && handle.target != null) {
                transform.position = Vector3.MoveTowards(transform.position, handle.target.transform.position, 20 * Time.deltaTime);
                var dis = Vector3.Distance(transform.position, handle.target.transform.position);
                if (dis < 1) {
                    var tank = handle.target.gameObject.GetComponent<Tank>();

                    // Example: 10 with ExperienceSpeed 1.5 gives 15; the cast truncates, so 1.25
                    // gives 12.
                    var actual = (int)(this.ExperienceValue * tank.ExperienceSpeed);
                    //捡到经验了
                    if (tank.tag == "Tank") {
                        tank.AddTankExperience(actual);
                        tank.TotalScore += actual;
                    }
                    tank.GetComponent<TankFX>().ShowFX(FX.ItemPick);
                    // Takes the cube out of the controller's tracking list before it is destroyed.
                    cb.experienceCubes.Remove(this.gameObject);
                    ObteZowork.Destory(this.gameObject);
                    if (tank != null && cb != null && tank.gameObject == cb.character) {
                        tank.playPropCollectSound();
                    }
                }
            }
        }
        /// <summary>
        /// Plays the spawn particles only if spawnFX is assigned; that object must carry a
        /// ParticleSystem.
        /// </summary>
        public void showSpawnFX()
        {
            if (spawnFX != null)
                spawnFX.GetComponent<ParticleSystem>().Play();
        }
    }

}
