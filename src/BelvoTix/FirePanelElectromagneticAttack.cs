/*
 * Turns a press, drag and release on this UI object into an electromagnetic attack aimed at a
 * point on the ground. Press arms the gesture if the tank can fire. Drag rotates the turret and
 * drives the tank's slider from the drag length. Release converts that length into a distance
 * along the turret's facing and fires at the resulting world point with hurt. The tank found
 * through the scene's ControllerBase is cached in tankModel and shared with Update, which places
 * targetMark along the same turret axis.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace BelvoTix
{
    public partial class FirePanelElectromagneticAttack : MonoBehaviour
    {
        /// <summary>
        /// Not serialized, so it starts at zero each run; its value at release is the damage passed
        /// with the attack.
        /// </summary>
        [System.NonSerialized]
        public int hurt = 0;

        //滑动长度,最大/最小倍率
        private const float SLIDE_DISTANCE = 370f;

        private const float SLIDE_MAX = 45f; //最大滑动长度(倍率)
        private const float SLIDE_MIN = 10f; //最小滑动长度(倍率)


        //按住开火时情况值
        private bool isBegin = false; //开始按到按钮
        private float beginTime;
        private float endTime; //松手时的时间

        private ControllerBase cb;

        public GameObject targetMark;

        private float k, b; //瞄准函数参数

        public Tank tankModel;
        public Ability ability = null;

        private void Start()
        {
            cb = GameObject.Find("Controller").GetComponent<ControllerBase>();
            //绑定页面按钮事件
            EventTriggerListener.Get(this.gameObject).onDown = FireButtonDown;
            EventTriggerListener.Get(this.gameObject).onUp = FireButtonUp;
            EventTriggerListener.Get(this.gameObject).onDrag = FireButtonDrag;
        }

        //按住时执行
        private void FireButtonDown(GameObject go, PointerEventData eventData)
        {
            if (cb.character)
            {
                if (tankModel == null)
                {
                    tankModel = cb.character.GetComponent<Tank>();
                }

                if (tankModel != null)
                {
                    // If the tank cannot fire at press time nothing is armed, and later drag and
                    // release events for this touch are ignored.
                    if (tankModel.CanFire())
                    {
                        beginPoint = eventData.position;
                        isBegin = true;
                        tankModel.slider.gameObject.SetActive(true);
                        beginTime = Time.time;
                    }
                }
            }
        }

        //松手时执行
        private void FireButtonUp(GameObject go, PointerEventData eventData)
        {
            endPoint = eventData.position;
            if (cb.character && isBegin)
            {
                endTime = Time.time;


                if (tankModel == null)
                {
                    tankModel = cb.character.GetComponent<Tank>();
                }

                if (tankModel != null)
                {
                    //计算射程比率
                    float fireRate = GetFireRate(beginPoint, endPoint, tankModel);
                    float t = endTime - beginTime;
                    if (t > 1)
                    {
                        t = 1;
                    }

                    // CanFire is checked a second time at release; when it fails the shot is
                    // skipped but cleanup still runs.
                    if (tankModel.CanFire())
                    {
                        // This local endPoint hides the screen-space field of the same name inside
                        // this block; it is the world point fireRate units ahead of the turret,
                        // for example 22.5 units for a half-length drag with AttackRange 40 and
                        // MIN_DISTANCE 5.
                        Vector3 endPoint = tankModel.turrent.transform.TransformPoint(0, 0, fireRate);
                        tankModel.FireElectromagneticAttack(endPoint, this.hurt);
                        if (ability != null)
                        {
                            ability.RemoveAbilityEffect();
                        }
                    }



                    tankModel.slider.gameObject.SetActive(false);
                    tankModel.slider.value = tankModel.slider.minValue;
                }
                if (this.targetMark != null)
                {
                    Destroy(this.targetMark);
                }
            }

            isBegin = false;
        }

        //获得射程比率
        private float GetFireRate(Vector3 start, Vector3 end, Tank model)
        {
            //射程比率
            float fireRate = Tank.MIN_DISTANCE + Vector2.Distance(start, end) / (SLIDE_DISTANCE / (model.AttackRange - Tank.MIN_DISTANCE));
            // The distance above grows linearly from MIN_DISTANCE by (AttackRange − MIN_DISTANCE)
            // / 370 per pixel of drag and is capped at AttackRange, so a drag of 370 pixels or
            // more reaches full range.
            if (fireRate > model.AttackRange)
            {
                fireRate = model.AttackRange;
            }
            return fireRate;
        }

        //拖动时
        private void FireButtonDrag(GameObject go, PointerEventData eventData)
        {
            if (isBegin)
            {
                Vector2 vec = eventData.position - new Vector2(beginPoint.x, beginPoint.y);
                var characterObj = cb.character;
                if (characterObj)
                {
                    if (tankModel == null)
                    {
                        tankModel = cb.character.GetComponent<Tank>();
                    }

                    if (tankModel != null)
                    {
                        //计算射程
                        this.k = 35f / (tankModel.AttackRange - Tank.MIN_DISTANCE);
                        // k and b map MIN_DISTANCE to slider 10 and AttackRange to 45, the line
                        // between SLIDE_MIN and SLIDE_MAX, so the slider previews the same
                        // distance the release will use.
                        this.b = SLIDE_MAX - this.k * tankModel.AttackRange; //瞄准函数的参数
                        float fireRate = GetFireRate(beginPoint, eventData.position, tankModel);

                        //射击方向
                        float angle = Mathf.Atan2(vec.x, vec.y) * 180 / Mathf.PI + 60f;
                        // The drag direction, measured clockwise from screen up, plus a fixed 60
                        // degrees becomes the turret's yaw about world Y; the release then shoots
                        // along this rotated forward axis.
                        tankModel.turrent.transform.rotation = Quaternion.AngleAxis(angle, new Vector3(0, 1, 0));

                        //调整slider
                        tankModel.slider.value = k * fireRate + b;
                    }
                }
            }
        }

        //瞄准位置
        float targetMarkRate;
        private void Update()
        {
            if (this.targetMark != null)
            {
                var characterObj = cb.character;
                if (characterObj)
                {

                    if (tankModel == null)
                    {
                        tankModel = cb.character.GetComponent<Tank>();
                    }
                    if (tankModel != null)
                    {
                        if (targetMarkRate < Tank.MIN_DISTANCE)
                        {
                            targetMark.gameObject.SetActive(false);
                        }
                        else
                        {
                            targetMark.gameObject.SetActive(true);
                        }
                        // The marker follows the turret's forward axis at targetMarkRate units and
                        // is kept hidden while that value is below MIN_DISTANCE, including its
                        // default of zero.
                        Vector3 wpos = tankModel.turrent.transform.TransformPoint(0, 0, targetMarkRate);
                        targetMark.transform.position = new Vector3(wpos.x, 0.1f, wpos.z);
                    }
                }
            }
        }
    }
}
