// Stand-in for UnityEngine.UI.Image and RawImage (Unity engine): hold what they would show; no drawing.
namespace UnityEngine.UI
{
    public class Image : MonoBehaviour
    {
        public Sprite sprite;

        public Color color = Color.white;

        float fill = 1f;

        // Kept within 0..1, as Unity does.
        public float fillAmount
        {
            get { return fill; }
            set { fill = Mathf.Clamp01(value); }
        }
    }

    public class RawImage : MonoBehaviour
    {
    }
}
