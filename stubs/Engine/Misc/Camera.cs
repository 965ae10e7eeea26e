// Stand-in for UnityEngine.Camera, Canvas and CanvasGroup (Unity engine): no drawing, only the values the scripts set.
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        // The first camera that is on an active object and enabled.
        public static Camera main { get { return Engine.ActiveComponents<Camera>().FirstOrDefault(); } }

        public float orthographicSize { get; set; } = 5f;
    }

    public class Canvas : Behaviour { }

    public class CanvasGroup : Behaviour { }
}
