using UnityEngine;

namespace BelvoTix
{
    /// <summary>
    /// On the main camera: whether the camera rig may follow its tank. UIPanelBase turns it off
    /// while a panel is shown.
    /// </summary>
    public class CameraManager : MonoBehaviour
    {
        public bool NeedCameraMove = true;
    }
}
