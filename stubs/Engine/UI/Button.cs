// Stand-in for UnityEngine.UI.Button (Unity engine): holds its click event; a press is onClick.Invoke().
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Button : MonoBehaviour
    {
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        public bool interactable = true;
    }
}
