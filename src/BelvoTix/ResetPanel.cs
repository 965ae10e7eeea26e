/*
 * Shows a localized prompt with a resurrection button that hides the panel and asks the scene's
 * controller to reset the player.
 */
using UnityEngine;
using UnityEngine.UI;

namespace BelvoTix
{
    public class ResetPanel : MonoBehaviour
    {
        public Text txtInfo;
        public Button btnResurrection;
        // Use this for initialization
        void Start()
        {
            this.txtInfo.text = GameData.getText("16");
            this.btnResurrection.transform.Find("Text").GetComponent<Text>().text = GameData.getText("17");
        }

        /// <summary>
        /// 复活按钮
        /// </summary>
        public void ResetButtonClick()
        {
            // The panel is hidden first, even when no object named "Controller" or no
            // ControllerBase is found.
            gameObject.SetActive(false);
            GameObject controller = GameObject.Find("Controller");
            if (controller != null)
            {
                ControllerBase cb = controller.GetComponent<ControllerBase>();
                if (cb != null)
                {
                    cb.ResetPlayer();
                }
            }
        }
    }
}
