using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace BelvoTix
{
    /// <summary>
    /// Tells a click from a long press on a skill button. Held for longPressTime, it fires
    /// onLongPress, and onLongReleash on release; a shorter press fires onClick on release, if
    /// clickEnable is set.
    /// </summary>
    public class LongPressOrClickEventTrigger : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        public float longPressTime = 0.5f;
        public bool clickEnable;
        public UnityEvent onClick = new UnityEvent();
        public UnityEvent onLongPress = new UnityEvent();
        public UnityEvent onLongReleash = new UnityEvent();

        private bool isPressed;
        private bool isLongPress;
        private float pressTime;

        public void OnPointerDown(PointerEventData eventData)
        {
            isPressed = true;
            isLongPress = false;
            pressTime = Time.time;
        }

        void Update()
        {
            if (isPressed && !isLongPress && Time.time - pressTime >= longPressTime)
            {
                isLongPress = true;
                onLongPress.Invoke();
            }
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            if (!isPressed)
            {
                return;
            }
            isPressed = false;
            if (isLongPress)
            {
                onLongReleash.Invoke();
            }
            else if (clickEnable)
            {
                onClick.Invoke();
            }
        }
    }
}
