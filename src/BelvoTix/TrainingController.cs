using UnityEngine;

namespace BelvoTix
{
    /// <summary>
    /// The Training scene's "Controller": spawns the player's tank at the first mission point;
    /// TrainingTarget moves it on to the next one.
    /// </summary>
    public class TrainingController : ControllerBase
    {
        public GameObject[] points;

        void Start()
        {
            SpawPlayer(1.0f, points[0].transform.position);
        }
    }
}
