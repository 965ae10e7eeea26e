// Stand-in for UnityEngine.UI.Toggle and ToggleGroup (Unity engine): holds isOn, reports changes, keeps one toggle of a group on.
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Toggle : MonoBehaviour
    {
        public class ToggleEvent : UnityEvent<bool> { }

        public ToggleEvent onValueChanged = new ToggleEvent();

        public ToggleGroup group;

        bool on;

        // Like Unity: a change fires onValueChanged; turning on a grouped toggle first turns the others in its group off.
        public bool isOn
        {
            get { return on; }
            set
            {
                if (on == value)
                    return;
                on = value;
                if (on && group != null)
                    group.TurnOffOthers(this);
                onValueChanged.Invoke(on);
            }
        }
    }

    public class ToggleGroup : MonoBehaviour
    {
        // The group's members are the active, enabled toggles that name it, as in Unity.
        internal void TurnOffOthers(Toggle keep)
        {
            foreach (var toggle in FindObjectsOfType<Toggle>())
                if (toggle.group == this && toggle != keep && toggle.enabled)
                    toggle.isOn = false;
        }
    }
}
