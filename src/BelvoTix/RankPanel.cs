/*
 * Shows a leaderboard with one tab per rank type (ladder 1, wave 3, chicken 4) and the local
 * player's own rank. A tab click resets the buttons, shows the loading image, sets rankType and
 * starts getData through a delegate's BeginInvoke, off the main thread. getData fetches the list
 * and the player's rank, then passes them back through users, rank and isDone. Update polls isDone
 * on the main thread and builds the rows, since the fetch thread touches no Unity objects.
 * deviceID is copied in showRankHandel so getData can read it without calling GlobalManager.
 */
namespace BelvoTix
{
    using UnityEngine;
    using UnityEngine.Networking;
    using System;
    using System.Collections.Generic;
    using UnityEngine.UI;
    using UnityEngine.SceneManagement;
    using GemTD_API.DataAccess.Model;

    /// <summary>
    /// 秘境排行榜  
    /// </summary>
    public class RankPanel : MonoBehaviourBase
    {
        public GameObject rankContentPanel;
        public GameObject rankContentPanelItem;  //item 预制体
        public Scrollbar rankScrollBar;
        public Text txtYouRank;
        public Text title;
        public Text labRank;
        public Text labName;
        public Text labData;
        public Text labYouRank;
        public GameObject loadingImage;
        /// <summary>
        /// getData is run through this delegate's BeginInvoke so the request does not run on the
        /// main thread.
        /// </summary>
        public delegate void AsyncEventHandler(int rankType);
        public Button rankButton;
        public Button waveButton;//波次按钮
        public Button chickenButton;

        public int rankType;  //0:LEVEL 1:段位 2 金币 3:波次 4:吃鸡
        /// <summary>
        /// users, rank and isDone are written by getData and read by Update; isDone is set last,
        /// after the results are stored.
        /// </summary>
        private List<UserT> users;
        private int rank;
        //控制异步运算结束
        private bool isDone = false;
        private MainUIController muc;
        private string deviceID = string.Empty;

        public void Start()
        {
            title.text = GameData.getText("50");
            labRank.text = GameData.getText("47");
            labName.text = GameData.getText("48");
            labData.text = GameData.getText("49");
            labYouRank.text = GameData.getText("51");

            // Each tab reloads its leaderboard and plays the same UI sound.
            rankButton.onClick.AddListener(() =>
            {
                showLadderRank();
                playSoundEffect("sound-ui-opera");
            });

            waveButton.onClick.AddListener(() =>
            {
                showWaveRank();
                playSoundEffect("sound-ui-opera");
            });

            chickenButton.onClick.AddListener(() =>
            {
                showChickenRank();
                playSoundEffect("sound-ui-opera");
            });

            //刷新切换按钮对应的文本
            rankButton.transform.Find("Text").GetComponent<Text>().text = GameData.getText("49");
            waveButton.transform.Find("Text").GetComponent<Text>().text = GameData.getText("54");
        }

        public void Close()
        {
            gameObject.SetActive(false);
        }

        /// <summary>
        /// The value column depends on the tab: for example, rankType 1 turns user.Level into a
        /// title through GlobalManager.GetRankTitle, and rankType 3 shows user.Damage; an unmatched
        /// type shows "0".
        /// </summary>
        private string getDataValueString(int rankType, UserT user)
        {
            switch (rankType)
            {
                case 0:
                    return user.Level.ToString();
                case 1:
                    return GlobalManager.GetRankTitle(user.Level);
                case 2:
                    return user.Gold.ToString();
                case 3:
                    return user.Damage.ToString();
                case 4:
                    return user.ChickenCount.ToString();
            }

            return "0";
        }

        /// <summary>
        /// 显示段位排行榜
        /// </summary>
        public void showLadderRank()
        {
            labData.text = GameData.getText("49");
            // Must come before the highlight below, because showRankHandel resets every tab button
            // to grey.
            showRankHandel();
            rankButton.gameObject.GetComponent<Image>().color = new Color(255f / 255f, 87f / 255f, 88f / 255f);
            rankButton.transform.Find("Text").GetComponent<Text>().color = Color.white;

            // Set before the request starts so getData's check matches this tab; a later tab click
            // changes it and makes this request's result be dropped.
            rankType = 1;
            AsyncEventHandler handel = new AsyncEventHandler(getData);
            // Nothing is passed to be called on completion; the result reaches the screen only
            // through the fields that Update polls.
            handel.BeginInvoke(rankType, null, null);
        }

        /// <summary>
        /// 显示最高波次排行榜
        /// </summary>
        public void showWaveRank()
        {
            labData.text = GameData.getText("52");
            showRankHandel();
            waveButton.gameObject.GetComponent<Image>().color = new Color(255f / 255f, 88f / 255f, 87f / 255f);
            waveButton.transform.Find("Text").GetComponent<Text>().color = Color.white;

            rankType = 3;
            AsyncEventHandler handel = new AsyncEventHandler(getData);
            handel.BeginInvoke(rankType, null, null);
        }

        /// <summary>
        /// 显示吃鸡排行榜
        /// </summary>
        public void showChickenRank()
        {
            labData.text = GameData.getText("155");
            showRankHandel();
            chickenButton.gameObject.GetComponent<Image>().color = new Color(255f / 255f, 88f / 255f, 87f / 255f);
            chickenButton.transform.Find("Text").GetComponent<Text>().color = Color.white;

            rankType = 4;
            AsyncEventHandler handel = new AsyncEventHandler(getData);
            handel.BeginInvoke(rankType, null, null);
        }

        /// <summary>
        /// 显示通用排行榜界面处理内容
        /// </summary>
        private void showRankHandel()
        {
            UserData user = GlobalManager.getUserData();
            // Copied here on the main thread because getData reads deviceID from the worker
            // thread.
            deviceID = user.DeviceID;
            if (string.IsNullOrEmpty(user.DeviceID))
            {
                labYouRank.gameObject.SetActive(false);
                txtYouRank.gameObject.SetActive(false);
            }
            else
            {
                labYouRank.gameObject.SetActive(true);
                txtYouRank.gameObject.SetActive(true);
            }
            // Clearing isDone stops Update from drawing a result left over from an earlier tab
            // while the new one loads.
            isDone = false;
            loadingImage.SetActive(true);
            rankContentPanel.RemoveAllChildren();

            //强制重置按钮颜色
            rankButton.gameObject.GetComponent<Image>().color = new Color(203f / 255f, 203f / 255f, 203f / 255f);
            waveButton.gameObject.GetComponent<Image>().color = new Color(203f / 255f, 203f / 255f, 203f / 255f);
            chickenButton.gameObject.GetComponent<Image>().color = new Color(203f / 255f, 203f / 255f, 203f / 255f);

            rankButton.transform.Find("Text").GetComponent<Text>().color = new Color(96f / 255f, 96f / 255f, 96f / 255f);
            waveButton.transform.Find("Text").GetComponent<Text>().color = new Color(96f / 255f, 96f / 255f, 96f / 255f);
            chickenButton.transform.Find("Text").GetComponent<Text>().color = new Color(96f / 255f, 96f / 255f, 96f / 255f);
        }

        public void getData(int rankType)
        {
            List<UserT> list = null;
            int userRank = 0;
            try
            {
                // If the request throws, users is null (Update shows the tip) and rank is 0, as on
                // first load. isDone is still set, so Update hides the loading image.
                list = ApiManager.List(rankType);
                if (!string.IsNullOrEmpty(deviceID))
                {
                    userRank = ApiManager.Rank(deviceID, rankType);
                }
                
            }
            catch (Exception ex)
            {
                print(ex.Message);
            }
            // A request for a tab no longer shown leaves the result to the newer request.
            if (rankType == this.rankType)
            {
                users = list;
                rank = userRank;
                isDone = true;
            }
        }

        /// <summary>
        /// Only the main thread builds rows, once for each finished request that was kept.
        /// </summary>
        void Update()
        {
            if (isDone)
            {
                if (users != null)
                {
                    // Clears again in case rows were added after showRankHandel's own clear.
                    rankContentPanel.RemoveAllChildren();
                    for (int i = 0; i < users.Count; i++)
                    {
                        UserT user = users[i];
                        GameObject obj = GameObject.Instantiate(this.rankContentPanelItem);
                        obj.transform.SetParent(this.rankContentPanel.transform, false);
                        RankPanelItem cmp = obj.GetComponent<RankPanelItem>();
                        cmp.txtRank.text = user.Rank.ToString();
                        cmp.txtName.text = user.Name;
                        cmp.txtLevel.text = this.getDataValueString(this.rankType, user);
                        if (string.IsNullOrEmpty(user.ImageName))
                        {
                            // Rows with no image name, or whose sprite fails to load, fall back to
                            // the same default flag.
                            cmp.headImage.sprite = Resources.Load<Sprite>("Graphics/Flags/Olimpic-Movement");
                        }
                        else
                        {
                            Sprite sprite = Resources.Load<Sprite>("Graphics/Flags/" + user.ImageName);
                            if (sprite == null)
                            {
                                cmp.headImage.sprite = Resources.Load<Sprite>("Graphics/Flags/Olimpic-Movement");
                            }
                            else
                            {
                                cmp.headImage.sprite = sprite;
                            }
                        }
                        // Resets the scale so the row matches the list's scale after being
                        // reparented.
                        obj.transform.localScale = Vector3.one;
                        if (user.DeviceID == deviceID)
                        {
                            // setRank(1) turns on the row's background image, marking the local
                            // player's own entry.
                            cmp.setRank(1);
                        }
                    }
                }
                else
                {
                    // A null list means the request threw; the localized tip under key "59" is
                    // shown and no rows are built.
                    TipsManager.Show(GameData.getText("59"));
                }
                // Without a device ID, rank is 0, but the label is hidden then.
                txtYouRank.text = rank.ToString();
                // Cleared so the same result is not drawn again on the next frame.
                isDone = false;
                loadingImage.SetActive(false);
            }
        }
    }
}
