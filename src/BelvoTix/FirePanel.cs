/*
 * Turns press, drag and release on the fire button into aiming and firing for the controller's
 * tank. Pressing starts aiming only if the tank can fire; it shows the power slider and, outside
 * Royale mode, spawns a target marker. Dragging turns the turret toward the drag direction and
 * maps the drag length to a firing distance, which drives the slider and the marker. Update keeps
 * the marker at that distance in front of the turret. Releasing fires with that distance and the
 * hold time capped at one second, and in Royale mode uses a shell prop. tankModel is fetched
 * lazily from the controller's character.
 */
using UnityEngine.EventSystems;
using UnityEngine;

namespace BelvoTix
{
    public partial class FirePanel : MonoBehaviour
    {
        /// <summary>
        /// 滑动距离
        /// </summary>
        const float SLIDE_DISTANCE = 370f;
        /// <summary>
        /// Slider values used at the maximum attack range (SLIDE_MAX) and at Tank.MIN_DISTANCE
        /// (SLIDE_MIN).
        /// </summary>
        const float SLIDE_MAX = 45;
        const float SLIDE_MIN = 10;

        /// <summary>
        /// Set only when a press began while the tank could fire. It gates both dragging and firing
        /// on release.
        /// </summary>
        bool isBegin;
        float beginTime;
        float endTime;
        ControllerBase cb;
        public GameObject targetMark;
        //y=kx+b;k=(45-10)/(tankModel.AttackRange-5),b=45-k*tankModel.AttackRange
        float k;
        float b;

        public Tank tankModel;

        /// <summary>
        /// The last firing distance. It is reset to 0 on press, which keeps the marker hidden until
        /// the first drag.
        /// </summary>
        float targetMarkRate;

        // Use this for initialization
        void Start()
        {
            // Looks up the scene object named "Controller" once. Every handler reads the current
            // tank from its character.
            cb = GameObject.Find("Controller").GetComponent<ControllerBase>();
            EventTriggerListener.Get(this.gameObject).onDown = FireButtonDown;
            EventTriggerListener.Get(this.gameObject).onUp = FireButtonUp;
            EventTriggerListener.Get(this.gameObject).onDrag = FireButtonDrag;
            

        }

        private void FireButtonDown(GameObject go, PointerEventData eventData)
        {
            if (cb.character)
            {
                if (tankModel==null)
                {
                    tankModel = cb.character.GetComponent<Tank>();
                }
                if (tankModel != null)
                {
                    if (tankModel.CanFire())
                    {
                        beginPoint = eventData.position;
                        isBegin = true;
                        tankModel.slider.gameObject.SetActive(true);
                        beginTime = Time.time;

                        if (targetMark!=null)
                        {
                            // Destroys any leftover marker before possibly creating a new one, so
                            // at most one exists.
                            GameObject.Destroy(targetMark);
                        }
                        // Royale mode gets no target marker.
                        if (GlobalManager.modeCategory!= ModeCategory.Royale)
                        {
                            targetMark = GameObject.Instantiate(tankModel.targetPrefabs, tankModel.transform.position, Quaternion.identity);
                            targetMarkRate = 0;
                        }
                      
                    }
                }

            }

        }

        private void FireButtonUp(GameObject go, PointerEventData eventData)
        {
         

            endPoint = eventData.position;
            //开火

            if (cb.character && isBegin)
            {
                endTime = Time.time;
                if (tankModel == null)
                {
                    tankModel = cb.character.GetComponent<Tank>();
                }
                if (tankModel != null)
                {

                    // The firing distance comes from the press and release positions, not from the
                    // last drag event.
                    var rate = GetFireRate(beginPoint, endPoint, tankModel);
                    float duration = endTime - beginTime;
                    // Hold time is capped at 1 second before being passed to Fire.
                    if (duration>1)
                    {
                        duration = 1;
                    }
     
                    // CanFire is checked again on release, because the state may have changed
                    // since the press.
                    if (tankModel.CanFire())
                    {
                        tankModel.Fire(rate,duration);
                        if (GlobalManager.modeCategory== ModeCategory.Royale)
                        {
                            tankModel.UseProp(Tank.SHELL_PROP_ID);
                        }

                    }
                    // The slider is hidden and reset whether or not the shot was fired.
                    tankModel.slider.gameObject.SetActive(false);
                    tankModel.slider.value = tankModel.slider.minValue;

                }

                if (targetMark!=null)
                {
                    GameObject.Destroy(targetMark);
                }

              
            }
            // Cleared unconditionally, so a release without a character still ends the aim.
            isBegin = false;
        }

        private float GetFireRate(Vector3 start,Vector3 end,Tank model)
        {
            // Returns MIN_DISTANCE plus the drag length in pixels times (AttackRange −
            // MIN_DISTANCE) / 370, capped at AttackRange. For example, with a range of 25 and a
            // minimum of 5, 185 px gives 5 + 185 / 18.5 = 15, and a zero-length drag gives the
            // minimum.
            float rate = Tank.MIN_DISTANCE + Vector2.Distance(start, end) / (SLIDE_DISTANCE / (model.AttackRange - Tank.MIN_DISTANCE));
            if (rate > model.AttackRange)
            {
                rate = model.AttackRange;
            }

            return rate;
        }

        private void FireButtonDrag(GameObject go, PointerEventData eventData)
        {
            if (isBegin)
            {
                // The drag vector from the press point to the current pointer position.
                Vector2 s = eventData.position - new Vector2(beginPoint.x, beginPoint.y);
                GameObject character = cb.character;
                if (character)
                {
                    if (tankModel == null)
                    {
                        tankModel = cb.character.GetComponent<Tank>();
                    }
                    if (tankModel != null)
                    {
                        k = (SLIDE_MAX - SLIDE_MIN) / (tankModel.AttackRange - Tank.MIN_DISTANCE);
                        b = SLIDE_MAX - k * tankModel.AttackRange;

                        var rate= GetFireRate(beginPoint, eventData.position ,tankModel);
                        // Atan2(x, y) measures the drag angle from screen up toward the right.
                        // Converted to degrees plus a fixed 60, it becomes the turret's world
                        // rotation about Y.
                        float angle = Mathf.Atan2(s.x, s.y) * 180 / Mathf.PI + 60;
                        tankModel.turrent.transform.rotation = Quaternion.AngleAxis(angle, new Vector3(0, 1, 0));
                        tankModel.slider.value = k * rate + b;
                        targetMarkRate = rate;
                        if (targetMark != null)
                        {
                            // Places the marker rate units along the turret's forward axis,
                            // flattened to height 0.1.
                            Vector3 a = tankModel.turrent.transform.TransformPoint(0, 0, rate);
                            targetMark.transform.position = new Vector3(a.x, 0.1f, a.z);
                        }
                    }

                }


            }
        }

        void Update()
        {
            if (targetMark != null)
            {
                GameObject character = cb.character;
                if (character)
                {
                    if (tankModel == null)
                    {
                        tankModel = cb.character.GetComponent<Tank>();
                    }
                    if (tankModel != null)
                    {
                        // The marker is hidden while the distance is below MIN_DISTANCE, which
                        // includes the 0 set on press.
                        if (targetMarkRate < Tank.MIN_DISTANCE)
                        {
                            targetMark.gameObject.SetActive(false);
                        }
                        else
                        {
                            targetMark.gameObject.SetActive(true);
                        }
                        // Repositioned every frame so the marker follows the turret as the tank
                        // moves or turns.
                        Vector3 a = tankModel.turrent.transform.TransformPoint(0, 0, targetMarkRate);
                        targetMark.transform.position = new Vector3(a.x, 0.1f, a.z);

                    }

                }
            }


        }


    }
}
