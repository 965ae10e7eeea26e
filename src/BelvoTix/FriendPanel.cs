/*
 * Shows the player's friend list and the pending friend-request badge. Each time the object is
 * enabled, and again whenever the message panel closes, loadData fetches friends and requests from
 * ApiManager. It then updates two badge counters and publishes the valid friends to
 * ObteZowork.FriendList before asking ObteZowork for their states. ShowFriendList later rebuilds
 * the scroll content from that shared list and turns each friend's status into a coloured label.
 * The add and message sub-panels are kept mutually exclusive by their button handlers.
 */
using GemTD_API.Communication.Response;
using BelvoTix;
using ObteZo;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace BelvoTix
{
    public class FriendPanel : MonoBehaviourBase
    {
        public GameObject friendAddPanel;
        public GameObject friendMsgPanel;
        public Text messageCount;
        public Text messageCountMainUI;
        public GameObject loadingImage;
        public GameObject friendPanelItemPerfab;
        public GameObject contentPanel;
        /// <summary>
        /// Pending requests from the last successful load; its Count drives both badges.
        /// </summary>
        public List<FriendMessageInfo> friendRequests;
        // Use this for initialization
        void Start()
        {
            // Hooks the message panel's close callback, so closing it refetches the data and
            // refreshes the badge after requests have been handled.
            friendMsgPanel.GetComponent<FriendMsgPanel>().onClose = onFriendMsgPanelClosed;
        }

        // Update is called once per frame
        void Update()
        {

        }

        void OnEnable()
        {
            // Runs on every activation, so reopening the panel always refetches.
            loadData();
        }

        void onFriendMsgPanelClosed()
        {
            Debug.Log("onFriendMsgPanelClosed");
            loadData();
        }

        /// <summary>
        /// Both API calls run in sequence on the calling thread before any UI changes. If either
        /// throws, the catch shows a tip and nothing after the failed line is applied. The finally
        /// clause hides the loading image on every path.
        /// </summary>
        void loadData()
        {
            try
            {
                loadingImage.SetActive(true);

                Response<List<UserBriefInfo>> friendRsp = ApiManager.GetFriendList();

                Response<List<FriendMessageInfo>> friendMessageRsp = ApiManager.FriendRequestList();

                loadingImage.SetActive(false);

                friendRequests = friendMessageRsp.Data;

                // Blank text when there are no requests: 3 pending gives "3", 0 gives an empty
                // string. The main-UI counter copies the same text.
                messageCount.text = friendRequests.Count > 0 ? friendRequests.Count.ToString() : string.Empty;
                messageCountMainUI.text = messageCount.text;

                // The counters' parent objects act as the badges and are shown only while at least
                // one request is pending.
                if (friendRequests.Count > 0)
                {
                    messageCount.transform.parent.gameObject.SetActive(true);
                    messageCountMainUI.transform.parent.gameObject.SetActive(true);
                }
                else
                {
                    messageCount.transform.parent.gameObject.SetActive(false);
                    messageCountMainUI.transform.parent.gameObject.SetActive(false);
                }

                List<RangerFriend> newRangerFriendList = new List<RangerFriend>();

                foreach (var friend in friendRsp.Data)
                {
                    // 如果DeviceID为空，表示是无效用户
                    if (string.IsNullOrEmpty(friend.DeviceID))
                        continue;

                    RangerFriend newFriend = new RangerFriend();
                    newFriend.ID = friend.DeviceID;
                    newFriend.Name = friend.Name;
                    newFriend.OpenId = friend.OpenId;
                    // Every friend starts as None, which GetStatusString renders as an empty
                    // label, until state from ObteZowork changes it.
                    newFriend.FriendStaus = ObteZo.FriendStaus.None;
                    newFriend.HeadImgUrl = friend.HeadImgUrl;
                    newRangerFriendList.Add(newFriend);
                }

                // Replaces the shared list rather than merging into it, and the state request that
                // follows covers exactly the friends just published.
                ObteZowork.FriendList = newRangerFriendList;

                ObteZowork.SendAskFriendListState(newRangerFriendList);

            }
            catch (Exception ex)
            {

                TipsManager.Show(GameData.getText("78") + ex.ToString());
            }
            finally
            {
                loadingImage.SetActive(false);
            }
        }

        public void HidePanel()
        {
            this.gameObject.SetActive(false);
            this.playSoundEffect("sound-ui-opera");
        }

        public void AddButtonClick()
        {
            friendMsgPanel.gameObject.SetActive(false);

            // Show runs only when the panel is not already active, so repeated clicks don't reshow
            // an open panel.
            if (!friendAddPanel.activeInHierarchy)
                friendAddPanel.GetComponent<UIPanelBase>().Show();
        }

        public void MsgButonClick()
        {
            friendAddPanel.gameObject.SetActive(false);

            if (!friendMsgPanel.activeInHierarchy)
                friendMsgPanel.GetComponent<UIPanelBase>().Show();
        }

        public void ShowFriendList()
        {
            // Clears earlier rows first, so each call renders the current ObteZowork.FriendList
            // exactly once.
            contentPanel.RemoveAllChildren();

            foreach (RangerFriend friend in ObteZowork.FriendList)
            {
                var item = GameObject.Instantiate(friendPanelItemPerfab, Vector3.zero, Quaternion.identity);
                // Passing false keeps the prefab's local layout under the content panel instead of
                // preserving its world position.
                item.transform.SetParent(contentPanel.transform, false);

                var _friendPanelItem = item.GetComponent<FriendPanelItem>();

                // The avatar is fetched by URL through AsyncImageDownload into the row's image.
                AsyncImageDownload.Instance.SetAsyncImage(friend.HeadImgUrl, _friendPanelItem.iconImage);
                _friendPanelItem.txtName.text = friend.Name;
                _friendPanelItem.txtStatus.text = GetStatusString(friend.FriendStaus);
                // OpenId is what the row's GiveGold sends to the server.
                _friendPanelItem.OpenId = friend.OpenId;
                _friendPanelItem.friendID = friend.ID;
            }
        }

        /// <summary>
        /// Returns a rich-text string: Offline in grey, and Idle, InMatch and InBattle in green.
        /// None or any other value gives an empty string.
        /// </summary>
        public string GetStatusString(FriendStaus status)
        {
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
                    return String.Empty;
            }
        }
    }

    public class FriendDataModel
    {
        public string friendID;
        public string imageName;
        public string friendName;
        public int status;
    }

}
