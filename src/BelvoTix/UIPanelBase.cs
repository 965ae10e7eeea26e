/*
 * Base class for panels that appear and disappear by switching their GameObject on and off. Show
 * stops camera movement through the main camera's CameraManager, activates the panel, plays a
 * punch-scale tween and a UI sound. Hide deactivates the cloud panel, restores camera movement,
 * deactivates the panel and plays the same sound. Panels with CanBeClose get a child named
 * CloseButton wired to Hide when Start runs.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace BelvoTix
{
    public class UIPanelBase : MonoBehaviourBase
    {
        public bool CanBeClose;
        private CanvasGroup canvasGroup;
        private bool isShown;
        private bool isShowing;

        private void Start()
        {
            isShowing = false;
            // Only a direct child named "CloseButton" that has a Button component gets wired;
            // otherwise nothing happens.
            if (CanBeClose)
            {
                Transform closeButton = transform.Find("CloseButton");
                if (closeButton != null)
                {
                    Button button = closeButton.GetComponent<Button>();
                    if (button != null)
                    {
                        button.onClick.AddListener(() => { Hide(true); });
                    }
                }
            }
        }

        private void Update()
        {
        }

        /// <summary>
        /// 显示界面
        /// </summary>
        /// <param name="useAnimation"></param>
        public virtual void Show(bool useAnimation = true)
        {
            CameraManager cameraManager = Camera.main.GetComponent<CameraManager>();
            if (cameraManager != null)
            {
                cameraManager.NeedCameraMove = false;
            }
            gameObject.SetActive(true);
            // isShowing blocks a second punch while one is still running and is cleared in
            // OnComplete. Calling Show again within 0.5 seconds activates the panel without
            // restarting the tween.
            if (useAnimation && !isShowing)
            {
                isShowing = true;
                // The DOTween punch grows the scale by 0.1 on x and y, vibrates 3 times over 0.5
                // seconds with elasticity 1, then returns to the original scale.
                transform.DOPunchScale(new Vector3(0.1f, 0.1f, 0f), 0.5f, 3, 1f).OnComplete(() => { isShowing = false; });
            }
            isShown = true;
            playSoundEffect("sound-ui-opera");
        }

        /// <summary>
        /// 隐藏界面
        /// </summary>
        /// <param name="useAnimation"></param>
        public void Hide(bool useAnimation = false)
        {
            // GameObject.Find only returns active objects, so a cloud panel that is already hidden
            // is skipped.
            GameObject cloudPanel = GameObject.Find("UI/CloudPanel");
            if (cloudPanel != null)
            {
                cloudPanel.SetActive(false);
            }
            CameraManager cameraManager = Camera.main.GetComponent<CameraManager>();
            if (cameraManager != null)
            {
                cameraManager.NeedCameraMove = true;
            }
            gameObject.SetActive(false);
            playSoundEffect("sound-ui-opera");
        }
    }
}
