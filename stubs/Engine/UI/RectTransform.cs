// Stand-in for UnityEngine.RectTransform's layout members (Unity engine): size and anchored position as plain values.
namespace UnityEngine
{
    public partial class RectTransform
    {
        public enum Axis { Horizontal, Vertical }

        public Vector2 sizeDelta;

        // Read as if the anchors meet at the parent's centre, so it is the x/y of localPosition.
        public Vector2 anchoredPosition
        {
            get { return new Vector2(localPosition.x, localPosition.y); }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }

        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            if (axis == Axis.Horizontal)
                sizeDelta.x = size;
            else
                sizeDelta.y = size;
        }
    }
}
