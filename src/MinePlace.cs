/*
 * On the owning client only, waits 5 seconds after Start. It then spawns SPAW_MINE_CONT (6) mines
 * at random points within SPAW_RANGE (8) units around itself, as scene objects through ObteZowork.
 */
using ObteZo;
using UnityEngine;

public class MinePlace : RangerMonoBehaviour
{
    public const int SPAW_MINE_CONT = 6;
    public const float SPAW_RANGE = 8.0f;
    
    public GameObject minePrefab;
    // Use this for initialization
    void Start()
    {
        if (rangerView != null && rangerView.isMine)
        {
            Invoke("SpawMines", 5.0f);
        }
    }
    void SpawMines()
    {
        for(var i = 0; i < SPAW_MINE_CONT; ++i)
        {
            var v2 = Random.insideUnitCircle * SPAW_RANGE;
            // The circle's y maps to world z, so each mine keeps this object's height.
            var pos = this.transform.position + new Vector3(v2.x, 0, v2.y);

            ObteZowork.InstantiateSceneObject(minePrefab.name, pos);
        }
    }
}
