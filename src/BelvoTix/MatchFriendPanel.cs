/*
 * Builds the friend list for match invites and keeps each friend's status current. When the panel
 * is enabled, loadData fetches friends through ApiManager, stores them in ObteZowork.FriendList
 * with status None, and asks for their live states. While enabled, a repeating call asks again
 * every 8 seconds. ShowFriendList turns the stored list into rows under contentPanel, reusing an
 * existing row when one has the same user ID. The invite button is shown only for idle friends.
 */
using GemTD_API.DataAccess.Model;
using ObteZo;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace BelvoTix
{
    using GemTD_API.Communication.Response;
    using GemTD_API.Clients.Models;
    using GemTD_API.Data;
    using GemTD_API.DataAccess.Model.Query;
    using GemTD_API.Clients;

    public class MatchFriendPanel : MonoBehaviour
    {
        /// <summary>
        /// Each friend row is made from matchFriendPanelItemPerfab and placed under contentPanel;
        /// loadingImage is shown while the friend list is being fetched.
        /// </summary>
        public GameObject matchFriendPanelItemPerfab;
        public GameObject contentPanel;
        public GameObject loadingImage;

        void OnEnable()
        {
            // Invoked by method name: the first refresh comes 8 seconds after enabling, then one
            // every 8 seconds, so renaming RefreshFriendListState breaks this without a compile
            // error.
            InvokeRepeating("RefreshFriendListState", 8, 8);
            loadData();
        }

        void OnDisable()
        {
            print("disable friend state!");
            // Stops the repeating state requests so a hidden panel keeps no polling running.
            CancelInvoke("RefreshFriendListState");
        }

        //加载好友列表
        private void loadData()
        {
            try
            {
                this.loadingImage.SetActive(true);
                Response<List<UserBriefInfo>> response = ApiManager.GetFriendList();
                this.loadingImage.SetActive(false);
                List<RangerFriend> list = new List<RangerFriend>();
                foreach (UserBriefInfo dbUser in response.Data)
                {
                    // Rows and state requests are keyed by DeviceID, so a friend without one is
                    // dropped from the list.
                    if (string.IsNullOrEmpty(dbUser.DeviceID))
                        continue;
                    RangerFriend friend = new RangerFriend();
                    friend.ID = dbUser.DeviceID;
                    friend.Name = dbUser.Name;
                    // None has no case in GetStatusString and shows as empty text until a state
                    // reply updates the friend.
                    friend.FriendStaus = FriendStaus.None;
                    friend.HeadImgUrl = dbUser.HeadImgUrl;
                    list.Add(friend);
                }

                // Replaces the shared list; RefreshFriendListState and ShowFriendList both read it
                // from here.
                ObteZowork.FriendList = list;
                ObteZowork.SendAskFriendListState(list);
            }
            catch (Exception e)
            {
                // The message is the localized text under key "78" followed by the exception's
                // full text.
                TipsManager.Show(GameData.getText("78") + e.ToString());
            }
            finally
            {
                // Runs on success and on failure, so a failed request never leaves the loading
                // image showing.
                this.loadingImage.SetActive(false);
            }
        }

        void RefreshFriendListState()
        {
            print("refresh state!!");
            List<RangerFriend> friendList = ObteZowork.FriendList;
            // With no list yet, or an empty one, no request is sent.
            if (friendList != null && friendList.Count > 0)
            {
                ObteZowork.SendAskFriendListState(friendList);
            }
        }

        /// <summary>
        /// 接收到服务器端返回的好友列表后用该方法显示好友列表
        /// </summary>
        public void ShowFriendList()
        {
            if (ObteZowork.FriendList != null && ObteZowork.FriendList.Count > 0)
            {
                // Idle friends are handled first, so their new rows are created, and appear,
                // before those of busy or offline friends. Rows that already exist keep their
                // place; only their status text and invite button change.
                foreach (RangerFriend friend in ObteZowork.FriendList.Where((RangerFriend a) => a.FriendStaus == FriendStaus.Idle))
                {
                    MatchFriendPanelItem item = GetMatchFriendPanelItem(friend.ID);
                    if (item != null)
                    {
                        item.txtStatus.text = GetStatusString(friend.FriendStaus);
                        item.inviteButton.gameObject.SetActive(true);
                    }
                    else
                    {
                        GameObject obj = GameObject.Instantiate(this.matchFriendPanelItemPerfab, Vector3.zero, Quaternion.identity);
                        // Passing false keeps the prefab's local layout instead of its world
                        // position.
                        obj.transform.SetParent(this.contentPanel.transform, false);
                        MatchFriendPanelItem cmp = obj.GetComponent<MatchFriendPanelItem>();
                        AsyncImageDownload.Instance.SetAsyncImage(friend.HeadImgUrl, cmp.iconImage);
                        cmp.txtName.text = friend.Name;
                        cmp.userID = friend.ID;
                        cmp.txtStatus.text = GetStatusString(friend.FriendStaus);
                    }
                }

                foreach (RangerFriend friend in ObteZowork.FriendList.Where((RangerFriend a) => a.FriendStaus != FriendStaus.Idle))
                {
                    MatchFriendPanelItem item = GetMatchFriendPanelItem(friend.ID);
                    if (item != null)
                    {
                        item.txtStatus.text = GetStatusString(friend.FriendStaus);
                        item.inviteButton.gameObject.SetActive(false);
                    }
                    else
                    {
                        GameObject obj = GameObject.Instantiate(this.matchFriendPanelItemPerfab, Vector3.zero, Quaternion.identity);
                        obj.transform.SetParent(this.contentPanel.transform, false);
                        MatchFriendPanelItem cmp = obj.GetComponent<MatchFriendPanelItem>();
                        AsyncImageDownload.Instance.SetAsyncImage(friend.HeadImgUrl, cmp.iconImage);
                        cmp.txtName.text = friend.Name;
                        cmp.userID = friend.ID;
                        cmp.txtStatus.text = GetStatusString(friend.FriendStaus);
                        // New rows for friends who are not idle hide the invite button; new idle
                        // rows keep the prefab's own button state.
                        cmp.inviteButton.gameObject.SetActive(false);
                    }
                }

            }
        }

        private MatchFriendPanelItem GetMatchFriendPanelItem(string id)
        {
            // Searches every child; with duplicate IDs the last match wins, and null means no row
            // exists yet.
            MatchFriendPanelItem cmp = null;
            foreach (Transform child in this.contentPanel.transform)
            {
                MatchFriendPanelItem item = child.GetComponent<MatchFriendPanelItem>();
                if (item != null && item.userID == id)
                {
                    cmp = item;
                }
            }
            return cmp;
        }

        public string GetStatusString(FriendStaus status)
        {
            // Offline text is grey and the three active states are green; None and any other value
            // give an empty string.
            switch (status)
            {
                case FriendStaus.Offline:
                    return string.Format("<color=#BFC6C6FF>{0}</color>", "离线");
                case FriendStaus.Idle:
                    return string.Format("<color=#30FF15FF>{0}</color>", "空闲");
                case FriendStaus.InMatch:
                    return string.Format("<color=#30FF15FF>{0}</color>", "匹配中");
                case FriendStaus.InBattle:
                    return string.Format("<color=#30FF15FF>{0}</color>", "游戏中");
                default:
                    return string.Empty;
            }
        }
    }
}
