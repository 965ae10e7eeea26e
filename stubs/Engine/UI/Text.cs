// Stand-in for UnityEngine.UI.Text and InputField (Unity engine): hold their text; no drawing or typing.
namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        public string text = "";

        public Color color = Color.white;
    }

    public class InputField : MonoBehaviour
    {
        public string text = "";
    }
}
