using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace BelvoTix
{
    /// <summary>
    /// Battle HUD of the Melee scene (on GameObject "UI"): time left, kills and deaths, ping, the
    /// live top list, the settings panel, and the end panels once the match is over.
    /// </summary>
    public class MeleeUIController : BattleUIBase
    {
        /// <summary>
        /// Rows of the live top list.
        /// </summary>
        public const int TOP_COUNT = 5;

        /// <summary>
        /// Parent of the live top list and the BattleTopItem row prefab.
        /// </summary>
        public GameObject topContent;
        public GameObject battleTopItemPrefab;

        /// <summary>
        /// Once a second: the time left as m:ss, the player's kills and deaths, and the top list.
        /// </summary>
        private void RefreshBattleInfo()
        {
            RefreshTimeAndKills(MeleeController.MATCH_TIME);

            List<TopItem> list = cb.AddPlayerListSort(cb.GetAllPlayerAndAiList().OrderByDescending(a => a.Score).ToList());
            topContent.RemoveAllChildren();
            foreach (TopItem item in list.Take(TOP_COUNT))
            {
                BattleTopItem row = Instantiate(battleTopItemPrefab, topContent.transform).GetComponent<BattleTopItem>();
                row.txtSort.text = item.Sort.ToString();
                row.txtName.text = item.Name;
                row.txtScore.text = item.Score.ToString();
                row.oneIcon.gameObject.SetActive(item.Sort == 1);
                row.icon.gameObject.SetActive(item.IsMine);
            }
        }

        /// <summary>
        /// Hides the battle HUD and shows the end canvas: the rewards panel, with the ladder panel
        /// over it when the star count changed; both lead on to the score list.
        /// </summary>
        public void ShowGameEnd(List<TopItem> list, int gold, int experience, int shards, bool showRank)
        {
            gameObject.SetActive(false);
            gameEndUICanvas.SetActive(true);

            gameEndDataPanel.GetComponent<GameEndDataPanel>().ShowSettle(list);
            gameEndPanel.GetComponent<GameEndPanel>().ShowRewards(gold, experience, shards, showRank);
        }
    }
}
