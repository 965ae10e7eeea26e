using System.Collections.Generic;
using System.Linq;
using CnControls;
using UnityEngine;
using UnityEngine.UI;

namespace BelvoTix
{
    /// <summary>
    /// Battle HUD of the Melee scene (on GameObject "UI"): time left, kills and deaths, ping, the
    /// live top list, the settings panel, and the end panels once the match is over.
    /// </summary>
    public class MeleeUIController : MonoBehaviourBase
    {
        /// <summary>
        /// Rows of the live top list.
        /// </summary>
        public const int TOP_COUNT = 5;

        public AudioClip bgmClip;
        public SimpleJoystick sj;

        public GameObject setPanel;
        public GameObject gameEndUICanvas;
        public GameObject gameEndPanel;
        public GameObject gameEndDataPanel;

        public Text txtTime;
        public Text txtPing;
        public Text killCountText, deadCountText;

        /// <summary>
        /// Parent of the live top list and the BattleTopItem row prefab.
        /// </summary>
        public GameObject topContent;
        public GameObject battleTopItemPrefab;

        private ControllerBase cb;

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
        /// Once a second: the time left as m:ss, the player's kills and deaths, and the top list.
        /// </summary>
        private void RefreshBattleInfo()
        {
            int left = System.Math.Max(0, MeleeController.MATCH_TIME - cb.timeCache);
            txtTime.text = (left / 60) + ":" + (left % 60).ToString("d2");
            if (cb.character != null)
            {
                Tank tank = cb.character.GetComponent<Tank>();
                killCountText.text = tank.KillCount.ToString();
                deadCountText.text = tank.DeadCount.ToString();
            }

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
