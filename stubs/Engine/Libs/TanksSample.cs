// Stand-in for classes of the Unity Tanks sample (Tanks.UI, Tanks.Utilities, outside library) that carry
// no game types; only the members the game scripts call.
using UnityEngine;

namespace Tanks.UI
{
    public class RenderTextureConsumer : MonoBehaviour
    {
        // Resizes the preview's render texture to its view; nothing is drawn here, so nothing to do.
        public void UpdateSize()
        {
        }
    }
}

namespace Tanks.Utilities
{
    // Named only by a `using Random = ...` alias; no member is called.
    public static class Random
    {
    }
}
