// Stand-in for Tanks.CameraControl.ScreenShakeController (Unity Tanks sample, outside library): the
// camera-shake singleton on the main camera; only the members the game scripts call. It lives in src
// because its base class, the game's Singleton, does.
using Tanks.Utilities;
using UnityEngine;

namespace Tanks.CameraControl
{
    public class ScreenShakeController : Singleton<ScreenShakeController>
    {
        // Shakes the camera around the blast; nothing is drawn here, so there is nothing to move.
        public void DoShake(Vector3 position, float magnitude, float duration)
        {
        }
    }
}
