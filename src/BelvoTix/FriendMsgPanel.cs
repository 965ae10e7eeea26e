/*
 * Lists incoming friend messages each time the panel is enabled. OnEnable clears the content and
 * rebuilds it from ApiManager.FriendRequestList: type 1 entries become friend-request items and
 * type 2 entries become gold-gift items, while any other type is skipped. HidePanel deactivates
 * the panel and then runs the optional onClose callback.
 */
using System.Collections.Generic;
using GemTD_API.Communication.Response;
using UnityEngine;
using UnityEngine.UI;

namespace BelvoTix
{
    public class FriendMsgPanel : MonoBehaviour
    {
        public System.Action onClose = null;
        public List<FriendDataModel> items = new List<FriendDataModel> {
            new FriendDataModel{friendID="",imageName="picture_defualt",friendName="示例玩家甲"},
            new FriendDataModel{friendID="",imageName="picture_defualt",friendName="示例玩家乙"}
        };

        public GameObject friendMsgPanelItemPerfab;

        public GameObject friendMsgGoldPerfab;

        public GameObject contentPanel;

        // Use this for initialization
        void Start()
        {
        }

        void OnEnable()
        {
            // Rebuilding on every enable keeps the list in step with the server, and clearing
            // first prevents duplicate items.
            GameObjectEx.RemoveAllChildren(contentPanel);
            Response<List<FriendMessageInfo>> RequestResult = ApiManager.FriendRequestList();
            foreach (var item in RequestResult.Data)
            {
                if (item.Type == 1)
                {
                    GameObject fmp = Instantiate(friendMsgPanelItemPerfab, Vector3.zero, Quaternion.identity);
                    fmp.transform.SetParent(contentPanel.transform, false);

                    FriendMsgPanelItem fmpi = fmp.GetComponent<FriendMsgPanelItem>();
                    // Items whose head image URL is empty keep the prefab's image and skip the
                    // download.
                    if (item.HeadImgUrl != string.Empty)
                    {
                        AsyncImageDownload.Instance.SetAsyncImage(item.HeadImgUrl, fmpi.headImage);
                    }
                    fmpi.levelText.text = GlobalManager.GetRankTitle(item.Level);
                    fmpi.playerName.text = item.Name;
                    fmpi.ID = item.ID;
                }
                else if (item.Type == 2)
                {
                    GameObject fmp = Instantiate(friendMsgGoldPerfab, Vector3.zero, Quaternion.identity);
                    fmp.transform.SetParent(contentPanel.transform, false);
                    FriendsMsgGoldItem fmgi = fmp.GetComponent<FriendsMsgGoldItem>();
                    if (item.HeadImgUrl != string.Empty)
                    {
                        AsyncImageDownload.Instance.SetAsyncImage(item.HeadImgUrl, fmgi.headImage);
                    }
                    // The gift amount is kept on the item and also shown in its message text.
                    fmgi.gold = item.Gold;
                    fmgi.goldText.text = string.Format("赠送你 {0} 金币！", item.Gold);
                    fmgi.playerName.text = item.Name;
                    fmgi.ID = item.ID;
                }
            }
        }

        // Update is called once per frame
        void Update()
        {
        }

        public void HidePanel()
        {
            gameObject.SetActive(false);
            // The callback runs after the panel is deactivated.
            if (onClose != null)
            {
                onClose();
            }
        }
    }

    /// <summary>
    /// Plain holder for a friend's ID, image name and display name.
    /// </summary>
    public class FriendMsgDataModel
    {
        public string friendID;
        public string imageName;
        public string friendName;
    }
}
