using System.Collections.Generic;
using System.Linq;
using CnControls;
using UnityEngine;
using UnityEngine.UI;

namespace BelvoTix
{
    /// <summary>
    /// Battle HUD of the Team scene (on GameObject "UI"): time left, both camps' scores, kills and
    /// deaths, ping, the capture bar, the settings panel, and the end panels once the match is over.
    /// </summary>
    public class TeamUIController : MonoBehaviourBase
    {
        public AudioClip bgmClip;
        public SimpleJoystick sj;

        public GameObject setPanel;
        public GameObject gameEndUICanvas;
        public GameObject teamSuccessPanel;
        public GameObject gameEndPanel;
        /// <summary>
        /// The TeamGameEndDataPanel (the two score boards).
        /// </summary>
        public GameObject gameEndDataPanel;

        public Text txtTime;
        public Text txtPing;
        public Text txtRedScore, txtBlueScore;
        public Text killCountText, deadCountText;

        /// <summary>
        /// The bar a capture point fills while the local player stands on it.
        /// </summary>
        public OccupationProcessBar occupationProcessBar;

        private TeamController tc;
        private int gold, experience;
        private bool showRank;

        private void Start()
        {
            sj.SnapsToFinger = Rocker();
            tc = GameObject.Find("Controller").GetComponent<TeamController>();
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
        /// Once a second: the time left as m:ss, the camp scores, the player's kills and deaths.
        /// </summary>
        private void RefreshBattleInfo()
        {
            int left = System.Math.Max(0, TeamController.MATCH_TIME - tc.timeCache);
            txtTime.text = (left / 60) + ":" + (left % 60).ToString("d2");
            List<TopItem> list = tc.GetAllPlayerAndAiList();
            txtRedScore.text = tc.GetCampScore(list, ObteZo.Camp.Red).ToString();
            txtBlueScore.text = tc.GetCampScore(list, ObteZo.Camp.Blue).ToString();
            if (tc.character != null)
            {
                Tank tank = tc.character.GetComponent<Tank>();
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

        /// <summary>
        /// Hides the battle HUD and shows the result panel (win 1, draw 0, loss -1) with the
        /// player's kills, gold and experience; the score boards are filled red first, then blue.
        /// </summary>
        public void ShowGameEnd(int result, int kill, int gold, int experience, bool showRank, List<List<TopItem>> campLists)
        {
            this.gold = gold;
            this.experience = experience;
            this.showRank = showRank;
            // The HUD stays active, as the result panel's button calls ShowNextPanel here; the
            // stick is hidden and the HUD stops refreshing.
            CancelInvoke();
            sj.gameObject.SetActive(false);
            gameEndUICanvas.SetActive(true);

            TeamGameEndDataPanel dataPanel = gameEndDataPanel.GetComponent<TeamGameEndDataPanel>();
            dataPanel.txtRedScore.text = campLists[0].Sum(a => a.Score).ToString();
            dataPanel.txtBlueScore.text = campLists[1].Sum(a => a.Score).ToString();
            dataPanel.ShowList(campLists);

            TeamSuccessPanel successPanel = teamSuccessPanel.GetComponent<TeamSuccessPanel>();
            successPanel.successPanel.SetActive(result == 1);
            successPanel.fairPanel.SetActive(result == 0);
            successPanel.failurePanel.SetActive(result == -1);
            successPanel.txtKill.text = string.Format(GameData.getText("30"), kill);
            successPanel.txtGoldCount.text = gold.ToString();
            successPanel.txtExpCount.text = experience.ToString();
            teamSuccessPanel.SetActive(true);
        }

        /// <summary>
        /// The result panel's button: on to the rewards panel (no shards in Team), with the ladder
        /// panel over it when the star count changed; both lead on to the score boards.
        /// </summary>
        public void ShowNextPanel()
        {
            teamSuccessPanel.SetActive(false);
            gameEndPanel.GetComponent<GameEndPanel>().ShowRewards(gold, experience, 0, showRank);
        }
    }
}
