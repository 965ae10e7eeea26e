/*
 * Heals one tagged object standing in its trigger by 15 life per interval of just over one second,
 * capped at LifeBase, with the particle effect shown while the object is inside.
 */
using UnityEngine;
using UnityEngine.UI;

namespace BelvoTix 
{
    public class RepairDepot : MonoBehaviour
    {
        GameObject currentObject;
        public GameObject particle;
        float timeCache;
        float TimeInterval = 1;
        // Use this for initialization
        void Start()
        {
            timeCache = Time.time;
        }

        // Update is called once per frame
        void Update()
        {
            if (currentObject != null)
            {
                Tank t = currentObject.GetComponent<Tank>();
                if (t != null)
                {
                    // Example: Life 90 of LifeBase 100 gains 15 to 105, then is clamped to 100.
                    // timeCache is not reset on entry, so the first heal can come right away.
                    if (Time.time - timeCache > TimeInterval)
                    {
                        t.Life += 15;
                        if (t.Life >= t.LifeBase)
                        {
                            t.Life = t.LifeBase;
                        }
                        timeCache = Time.time;
                    }
                }
            }
        }

        void OnTriggerEnter(Collider collider)
        {
            if (collider.gameObject.tag == "Tank" || collider.gameObject.tag == "Enemy")
            {
                particle.SetActive(true);
                // Only one object is tracked; a second arrival replaces the first, and any tagged
                // exit clears it.
                currentObject = collider.gameObject;
            }
        }

        void OnTriggerExit(Collider collider)
        {
            if (collider.gameObject.tag == "Tank" || collider.gameObject.tag == "Enemy")
            {
                particle.SetActive(false);
                currentObject = null;
            }
        }
    }
}
