using UnityEngine;

namespace BelvoTix
{
    /// <summary>
    /// A pickup that waits for a PropMoveHandle target, then flies to it at 20 units per second.
    /// Within 1 unit of a Tank owned by the local client, it adds a timed move-speed buff carrying
    /// value and this prop's ID, and destroys itself. The local character hears the collect sound,
    /// and a picker tagged "Tank" is shown the description of PropData entry 3.
    /// </summary>
    public class MoveSpeedProp : Prop
    {
        public PropMoveHandle handle;

        /// <summary>
        /// Buff duration in seconds, added to Time.time at pickup.
        /// </summary>
        public float keepTime = 10;
        public float value = 0.5f;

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
                    if (tank != null && tank.rangerView != null && tank.rangerView.isMine)
                    {

                        var buff = new AddMoveSpeedBuff();
                        // Example: keepTime 10 picked at Time.time 5 ends at 15.
                        buff.EndTime = Time.time + this.keepTime;
                        buff.ExecuteCategory = ExecuteCategory.单次;
                        buff.value = this.value;
                        buff.PropID = ID;
                        tank.addBuff(buff);
                        ObteZo.ObteZowork.Destory(this.gameObject);
                        if (tank != null && cb != null && tank.gameObject == cb.character)
                        {
                            tank.playPropCollectSound();
                        }
                        if (handle.target.tag == "Tank")
                        {
                            // The key is the fixed 3, independent of this.ID.
                            var prop = GameData.getSingleData<PropData>(3);
                            TipsUtils.ShowTips(prop.Description);
                        }
                    }
                }
            }
        }
    }

}
