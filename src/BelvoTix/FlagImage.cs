/*
 * Handles a click on one flag in the flag picker. It hides the panel that flagPanel points to,
 * saves the sprite's name under GlobalManager.playerImagePrefKey, and, if a UI object with
 * SplashUIController exists, shows the same flag on its btnFlag.
 */
using UnityEngine;
using UnityEngine.UI;
using GemTD_API.Communication.Response;

namespace BelvoTix
{
    public class FlagImage : MonoBehaviourBase
    {
        public Image flagImage;
        [System.NonSerialized]
        public GameObject flagPanel;

        // Use this for initialization
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {

        }

        public delegate void AsyncEventHandler(string a, string b, string c);
        public void ImageClick()
        {
            var spiteName = flagImage.sprite.name;
            flagPanel.GetComponent<UIPanelBase>().Hide(false);
            print(spiteName);
            PlayerPrefs.SetString(GlobalManager.playerImagePrefKey, spiteName);

            GameObject ui = GameObject.Find("UI");
            if (ui != null)
            {
                SplashUIController ctrl = ui.GetComponent<SplashUIController>();
                if (ctrl != null)
                {
                    // The sprite is reloaded by name from Graphics/Flags, the folder FlagPanel
                    // fills this picker from, so the saved name maps back to that asset.
                    ctrl.btnFlag.GetComponent<Image>().sprite = Resources.Load<Sprite>("Graphics/Flags/" + spiteName);
                }
            }
        }
    }
}
