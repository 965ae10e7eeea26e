using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace BelvoTix
{
    /// <summary>
    /// Battle HUD of the Team scene (on GameObject "UI"): time left, both camps' scores, kills and
    /// deaths, ping, the capture bar, the settings panel, and the end panels once the match is over.
    /// </summary>
    public class TeamUIController : BattleUIBase
    {
        public GameObject teamSuccessPanel;

        public Text txtRedScore, txtBlueScore;

        /// <summary>
        /// The bar a capture point fills while the local player stands on it.
        /// </summary>
        public OccupationProcessBar occupationProcessBar;

        private int gold, experience;
        private bool showRank;

        /// <summary>
        /// Once a second: the time left as m:ss, the camp scores, the player's kills and deaths.
        /// </summary>
        private void RefreshBattleInfo()
        {
            RefreshTimeAndKills(TeamController.MATCH_TIME);
            TeamController tc = (TeamController)cb;
            List<TopItem> list = tc.GetAllPlayerAndAiList();
            txtRedScore.text = tc.GetCampScore(list, ObteZo.Camp.Red).ToString();
            txtBlueScore.text = tc.GetCampScore(list, ObteZo.Camp.Blue).ToString();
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
