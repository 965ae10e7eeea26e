/*
 * A cooldown overlay. Show fills the Image completely, and Update lowers fillAmount in equal steps
 * about every 0.2 seconds until it is empty, then deactivates the object. coolingTime must be set
 * before Show, because the step size is derived from it there.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace BelvoTix
{
    public class CoolingImage : MonoBehaviour
    {

        private bool isStart;

        [NonSerializedAttribute]
        public float coolingTime;

        float excuteTime;
        Image image;
        float intervalTime = 0.2f;
        float rate;

        public void Awake()
        {
            image = this.gameObject.GetComponent<Image>();
        }

        public void Show()
        {
            // Step per tick. For example, coolingTime 2 gives 0.2 / 2 = 0.1, which means ten
            // steps.
            rate = intervalTime / coolingTime;

            image.fillAmount = 1;
            excuteTime = Time.time;
            isStart = true;
            this.gameObject.SetActive(true);
        }

        void Update()
        {
            if (isStart)
            {
                // A tick fires only after more than intervalTime has passed, measured per frame.
                // So each step lasts slightly longer than 0.2 seconds, and the whole cooldown
                // slightly exceeds coolingTime.
                if (Time.time - excuteTime > intervalTime)
                {
                    image.fillAmount -= rate;
                    excuteTime = Time.time;
                    if (image.fillAmount <= 0)
                    {
                        isStart = false;
                        this.gameObject.SetActive(false);
                    }
                }

            }

        }
    }
}
