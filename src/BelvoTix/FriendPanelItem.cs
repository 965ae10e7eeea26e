/*
 * Two list-row components for friend interactions: one collects gold from a friend message, the
 * other sends gold to a friend by OpenId.
 */
using System;
using GemTD_API.Communication.Response;
using BelvoTix;
using UnityEngine;
using UnityEngine.UI;

public class FriendsMsgGoldItem : MonoBehaviour
{
    public Image headImage;
    public Text playerName;
    public Text goldText;
    public int gold;
    public Button takeButton;
    public string ID;

    /// <summary>
    /// Adds the gold locally and hides the button so it can't be pressed again. It then marks the
    /// message with this ID as read on the server.
    /// </summary>
    public void TakeGold()
    {
        GlobalManager.AddGold(gold);
        takeButton.gameObject.SetActive(false);
        ApiManager.SetMessageRead(ID);
    }
}

namespace BelvoTix
{
    public class FriendPanelItem : MonoBehaviour
    {
        public Image iconImage;
        public Text txtName;
        [NonSerialized]
        public string friendID;
        public Text txtStatus;
        public Button giveGoldButton;
        public string OpenId;

        public void GiveGold()
        {
            var ret = ApiManager.GiveGold(OpenId);
            TipsManager.Show(ret.ErrorMsg);

            giveGoldButton.gameObject.SetActive(false);
        }
    }
}
