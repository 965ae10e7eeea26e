using UnityEngine;

namespace BelvoTix
{
    /// <summary>
    /// On "CameraRig": keeps the rig on the followed tank, except while the main camera's
    /// CameraManager holds it still (a panel is open).
    /// </summary>
    public class CameraFollow : MonoBehaviour
    {
        public Transform m_TankToFollowTransform;

        void LateUpdate()
        {
            if (m_TankToFollowTransform == null)
            {
                return;
            }
            Camera mainCamera = Camera.main;
            CameraManager cameraManager = mainCamera != null ? mainCamera.GetComponent<CameraManager>() : null;
            if (cameraManager != null && !cameraManager.NeedCameraMove)
            {
                return;
            }
            transform.position = m_TankToFollowTransform.position;
        }
    }
}
