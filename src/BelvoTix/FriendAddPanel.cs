/*
 * Searches for players and lists them with an option to send a friend request. onSearch clears the
 * list, queries ApiManager with the trimmed text and either shows noDataText or passes the results
 * to ShowResult. ShowResult builds one item per user and hides the request button for existing
 * friends and for the current user. OnEnable clears old results each time the panel opens.
 */
using System.Collections.Generic;
using System.Linq;
using GemTD_API.Communication.Response;
using ObteZo;
using UnityEngine;
using UnityEngine.UI;

namespace BelvoTix
{
    public class FriendAddPanel : MonoBehaviour
    {
        public InputField searchText;
        public GameObject loadingPanel;
        public GameObject noDataText;

        public List<FriendDataModel> items = new List<FriendDataModel> {
            new FriendDataModel{friendID="",imageName="picture_defualt",friendName="示例玩家甲"}           
        };
        public GameObject friendAddPanelItemPerfab;
        public GameObject contentPanel;

    
        // Use this for initialization
        void Start()
        {
        }

        void OnEnable()
        {
            GameObjectEx.RemoveAllChildren(contentPanel);
        }

        // Update is called once per frame
        void Update()
        {
        }

        public void HidePanel()
        {
            gameObject.SetActive(false);
        }

        public void ShowResult(List<UserBriefInfo> infos)
        {
            foreach (var item in infos)
            {
                GameObject fa = Instantiate(friendAddPanelItemPerfab, Vector3.zero, Quaternion.identity);
                // Passing false keeps the prefab's local layout values instead of preserving its
                // world position under the new parent.
                fa.transform.SetParent(contentPanel.transform, false);
                FriendAddPanelItem fap = fa.GetComponent<FriendAddPanelItem>();
                AsyncImageDownload.Instance.SetAsyncImage(item.HeadImgUrl, fap.headImage);
                fap.playerName.text = item.Name;
                fap.levelText.text = GlobalManager.GetRankTitle(item.Level);
                fap.OpenId = item.OpenId;
                fap.deviceID = item.DeviceID;

                print(ObteZowork.userID);
                print(item.DeviceID);

                if (ObteZowork.FriendList != null && ObteZowork.FriendList.Count > 0)
                {
                    // Counts friends whose ID equals the result's DeviceID; any match hides the
                    // request button and skips the remaining checks for this user.
                    int i = ObteZowork.FriendList.Count(a => a.ID == item.DeviceID);
                  if (i>0)
                    {
                        fap.requestButton.gameObject.SetActive(false);
                        continue;
                    }    
                }
                // The search can return the current player, matched by DeviceID against
                // ObteZowork.userID; their own entry gets no request button.
                if (ObteZowork.userID == item.DeviceID)
                {
                    fap.requestButton.gameObject.SetActive(false);
                    continue;
                }

                fap.requestButton.gameObject.SetActive(true);
               
            }

        }
        public void onSearch()
        {
            string id = searchText.text.Trim();
            GameObjectEx.RemoveAllChildren(contentPanel);
            loadingPanel.SetActive(true);
            // An empty or blank query skips the search and leaves noDataText as it was, but the
            // old results are still cleared.
            if (string.IsNullOrEmpty(id) == false)
            {
                var result = ApiManager.SearchUser(id, 1);
                if (result.Result == false || result.Data.recordCount == 0)
                {
                    noDataText.SetActive(true);
                }
                else
                {
                    noDataText.SetActive(false);
                    ShowResult(result.Data.list);
                }
            }

            loadingPanel.SetActive(false);
        }
    }

}
