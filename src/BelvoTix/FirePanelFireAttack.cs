/*
 * Lets a press and drag on this UI object turn the player's tank turret to face the drag
 * direction. Press arms the gesture only when the tank can fire, drag sets the turret's yaw, and
 * release just disarms it, so no shot is fired from these handlers. The tank is taken from the
 * scene's ControllerBase character and cached in tankModel. Update keeps targetMark on the
 * turret's forward line while the marker exists.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace BelvoTix
{
    public partial class FirePanelFireAttack : MonoBehaviour
    {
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
                    if (tankModel.CanFire())
                    {
                        // Unlike the other fire panels, press here only stores the start point and
                        // arms dragging; the slider is not shown and no start time is kept.
                        beginPoint = eventData.position;
                        isBegin = true;
                    }
                }
            }
        }


        //松手时执行
        private void FireButtonUp(GameObject go, PointerEventData eventData)
        {
            // Release does nothing but disarm, so later drag events are ignored until the next
            // press.
            isBegin = false;
        }

        //获得射程比率
        private float GetFireRate(Vector3 start, Vector3 end, Tank model)
        {
            //射程比率
            float fireRate = Tank.MIN_DISTANCE + Vector2.Distance(start, end) / (SLIDE_DISTANCE / (model.AttackRange - Tank.MIN_DISTANCE));
            // The expression above maps drag pixels to a distance from MIN_DISTANCE up to
            // AttackRange, with 370 pixels covering the span; with AttackRange 40 and MIN_DISTANCE
            // 5, 370 pixels gives 40 and longer drags are capped at that value.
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
                        //射击方向
                        float angle = Mathf.Atan2(vec.x, vec.y) * 180 / Mathf.PI + 60f;
                        // Atan2(vec.x, vec.y) is zero for a straight-up drag and 90 degrees for a
                        // rightward one; adding 60 gives yaws of 60 and 150 about world Y.
                        tankModel.turrent.transform.rotation = Quaternion.AngleAxis(angle, new Vector3(0, 1, 0));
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
                        // Below MIN_DISTANCE the marker is hidden but still repositioned every
                        // frame.
                        if (targetMarkRate < Tank.MIN_DISTANCE)
                        {
                            targetMark.gameObject.SetActive(false);
                        }
                        else
                        {
                            targetMark.gameObject.SetActive(true);
                        }
                        Vector3 wpos = tankModel.turrent.transform.TransformPoint(0, 0, targetMarkRate);
                        targetMark.transform.position = new Vector3(wpos.x, 0.1f, wpos.z);
                    }
                }
            }
        }
    }
}
