using CnControls;
using UnityEngine;
using UnityEngine.UI;

namespace BelvoTix
{
    /// <summary>
    /// Base of the Melee and Team battle HUDs (on GameObject "UI"): the match clock, kills and
    /// deaths, ping, the settings panel and the joystick setting. The mode's HUD refreshes the rest
    /// in its RefreshBattleInfo, once a second.
    /// </summary>
    public class BattleUIBase : MonoBehaviourBase
    {
        public AudioClip bgmClip;
        public SimpleJoystick sj;

        public GameObject setPanel;
        public GameObject gameEndUICanvas;
        public GameObject gameEndPanel;
        /// <summary>
        /// The score list: a GameEndDataPanel in Melee, a TeamGameEndDataPanel (the two score
        /// boards) in Team.
        /// </summary>
        public GameObject gameEndDataPanel;

        public Text txtTime;
        public Text txtPing;
        public Text killCountText, deadCountText;

        protected ControllerBase cb;

        private void Start()
        {
            sj.SnapsToFinger = Rocker();
            cb = GameObject.Find("Controller").GetComponent<ControllerBase>();
            txtPing.text = string.Empty;
            if (!ObteZo.ObteZowork.OffLine)
            {
                InvokeRepeating("getPing", 0, 1);
            }
            playBackGroundMusic(bgmClip);
            InvokeRepeating("RefreshBattleInfo", 0, 1);
        }

        private void getPing()
        {
            txtPing.text = string.Format("Ping:{0}", ObteZo.ObteZowork.GetPing());
        }

        /// <summary>
        /// The time left of matchTime as m:ss, and the player's kills and deaths.
        /// </summary>
        protected void RefreshTimeAndKills(int matchTime)
        {
            int left = System.Math.Max(0, matchTime - cb.timeCache);
            txtTime.text = (left / 60) + ":" + (left % 60).ToString("d2");
            if (cb.character != null)
            {
                Tank tank = cb.character.GetComponent<Tank>();
                killCountText.text = tank.KillCount.ToString();
                deadCountText.text = tank.DeadCount.ToString();
            }
        }

        private void Update()
        {
            // The Escape key (the Android back button) opens the settings panel.
            if (Application.platform == RuntimePlatform.Android && Input.GetKeyDown(KeyCode.Escape))
            {
                setPanel.GetComponent<UIPanelBase>().Show(true);
            }
        }

        public void ShowSetPanel()
        {
            setPanel.GetComponent<UIPanelBase>().Show(true);
        }
    }
}
