// Stand-in for UnityEngine.UI.Slider, Scrollbar and ScrollRect (Unity engine): hold their values; no drawing.
namespace UnityEngine.UI
{
    public class Slider : MonoBehaviour
    {
        public float minValue;

        public float value;
    }

    public class Scrollbar : MonoBehaviour
    {
    }

    public class ScrollRect : MonoBehaviour
    {
        public RectTransform content;
    }
}
