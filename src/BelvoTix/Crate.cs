/*
 * Crate.Dead runs only when the crate sits at or below y 0.5. It spawns an explosion effect and a
 * random PropData prefab through ObteZo.ObteZowork, then destroys the crate there.
 */
using UnityEngine;
using System.Collections.Generic;


namespace BelvoTix{
	public class Crate:MonoBehaviour{

        public GameObject explosionPrefabs;

		public void  Dead(){
            if (transform.position.y > 0.5) {
                return;
            }
            List<PropData> datas = GameData.getAllData<PropData>();
            // The int overload of Random.Range excludes its upper bound, so i is always a valid
            // index into a non-empty list.
            int i = Random.Range(0, datas.Count);

            PropData data = datas[i];

            GameObject.Instantiate(explosionPrefabs, transform.position, Quaternion.identity);

            ObteZo.ObteZowork.InstantiateSceneObject(data.Prefabs, transform.position);

            ObteZo.ObteZowork.Destory(gameObject);
      
    }
	}
}
