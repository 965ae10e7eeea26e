/*
 * A shell pickup that flies toward its PropMoveHandle target at 20 units per second. Within 1 unit
 * of a locally owned tank, it adds ONE_ADD items keyed by this.ID through AddRoyaleProp. It then
 * shows ItemPick, destroys itself and plays the collect sound for the local character.
 */
using UnityEngine;

namespace BelvoTix
{
    public class ShellProp : RoyaleProp
    {
        public PropMoveHandle handle;
        
        /// <summary>
        /// Despite the name, each pickup adds 5 to the stock.
        /// </summary>
        private const int ONE_ADD = 5;
        private ControllerBase cb;
        void Start()
        {
            cb = GameObject.Find("Controller").GetComponent<ControllerBase>();
        }
        void Update()
        {
            if (handle != null && handle.target != null)
            {
                transform.position = Vector3.MoveTowards(transform.position, handle.target.transform.position, 20 * Time.deltaTime);
                var dis = Vector3.Distance(transform.position, handle.target.transform.position);
                if (dis < 1)
                {
                    var tank = handle.target.GetComponent<Tank>();
                    // Only the owning client adds to the stock.
                    if (tank != null && tank.rangerView != null && tank.rangerView.isMine)
                    {
                        tank.AddRoyaleProp(this.ID, ONE_ADD);
                        tank.GetComponent<TankFX>().ShowFX(FX.ItemPick);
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
