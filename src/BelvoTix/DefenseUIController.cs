/*
 * Drives the Defense scene's in-game interface. On start it configures the joystick, finds the
 * scene's ControllerBase, schedules a guide tip and starts the background music. The settings
 * panel opens from a button or, on Android, the Escape key. The success path swaps this canvas for
 * the game-end canvas.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using CnControls;
using ObteZo;
using Random = UnityEngine.Random;

namespace BelvoTix
{
    public class DefenseUIController : MonoBehaviourBase
    {
        private ControllerBase cb;

        public SceneFader sceneFader;
        public GameObject defenseSuccessPanel;
        public GameObject setPanel;
        public AudioClip bgmClip;
        public GameObject gameEndUICanvas;
        public SimpleJoystick sj;

        private void Start()
        {
            // SnapsToFinger takes whatever Rocker returns, so the joystick is set once per scene
            // start.
            sj.GetComponent<SimpleJoystick>().SnapsToFinger = Rocker();

            cb = GameObject.Find("Controller").GetComponent<ControllerBase>();

            // Invoke finds the method by its name string, so ShowGuide must keep this exact name
            // for the tip to appear 1.5 seconds after Start.
            Invoke("ShowGuide", 1.5f);

            playBackGroundMusic(bgmClip);
        }

        public void ShowGuide()
        {
            ShowTips(GameData.getText("56"));
        }

        private void Update()
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                if (Input.GetKeyDown(KeyCode.Escape))
                {
                    setPanel.GetComponent<UIPanelBase>().Show(true);
                }
            }
        }

        public void ShowSetPanel()
        {
            setPanel.gameObject.GetComponent<UIPanelBase>().Show(true);
        }

        public void ShowSuccessPanel()
        {
            // Deactivating this object first also stops its Update, so Escape no longer opens the
            // settings panel once the end canvas is showing.
            gameObject.SetActive(false);
            gameEndUICanvas.SetActive(true);
            defenseSuccessPanel.gameObject.GetComponent<UIPanelBase>().Show(true);
        }
    }
}
