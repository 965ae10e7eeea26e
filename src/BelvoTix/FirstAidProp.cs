/*
 * A first-aid pickup that flies toward its PropMoveHandle target at 20 units per second. Within 1
 * unit of a tank owned by the local client, it adds one item keyed by this.ID to the tank's stock
 * through AddRoyaleProp. It then shows the ItemPick effect and destroys itself. It plays the
 * collect sound only for the locally controlled character.
 */
using UnityEngine;

namespace BelvoTix
{
    public class FirstAidProp : RoyaleProp
    {
        public PropMoveHandle handle;
        /// <summary>
        /// The count handed to AddRoyaleProp on each pickup.
        /// </summary>
        private const int ONE_ADD = 1;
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
                    // The owner check means the stock grows once, on the owning client.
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
