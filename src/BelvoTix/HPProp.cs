/*
 * A health pickup that spins at 130 degrees per second. Once its PropMoveHandle has a target, it
 * flies toward it at 20 units per second. Within 1 unit of a locally owned tank, it calls AddLife
 * with value and destroys itself. It plays the collect sound for the local character.
 */
using UnityEngine;

namespace BelvoTix
{
    public class HPProp : Prop
    {
        public PropMoveHandle handle;

        /// <summary>
        /// Life amount passed to AddLife; 200 unless set in the Inspector.
        /// </summary>
        public int value = 200;

        private ControllerBase cb;
        void Start()
        {
            cb = GameObject.Find("Controller").GetComponent<ControllerBase>();
        }
        void Update()
        {
            transform.Rotate(0, Time.deltaTime * 130, 0, Space.World);

            if (handle != null && handle.target != null)
            {
                transform.position = Vector3.MoveTowards(transform.position, handle.target.transform.position, 20 * Time.deltaTime);
                var dis = Vector3.Distance(transform.position, handle.target.transform.position);
                if (dis < 1)
                {
                    var tank = handle.target.GetComponent<Tank>();
                    // Only the owning client heals, so the life is added once.
                    if (tank != null && tank.rangerView != null && tank.rangerView.isMine)
                    {
                        tank.AddLife(value);
                        ObteZo.ObteZowork.Destory(this.gameObject);
                        if (tank != null && cb != null && tank.gameObject == cb.character)
                        {
                            tank.playPropCollectSound();
                        }
                    }
                }
            }
        }
    }

}
