// Stand-in for CnControls (virtual joystick, outside library): the axes are values the host sets with its
// `axis` command; only the members the game scripts call.
using System.Collections.Generic;
using UnityEngine;

namespace CnControls
{
    public static class CnInputManager
    {
        private static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        public static float GetAxis(string axisName)
        {
            float value;
            axes.TryGetValue(axisName, out value);
            return value;
        }

        public static void SetAxis(string name, float value)
        {
            axes[name] = value;
        }
    }

    public class SimpleJoystick : MonoBehaviour
    {
        public bool SnapsToFinger;
    }
}
