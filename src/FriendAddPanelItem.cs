/*
 * Sends a friend request for the player shown in this search result. The button is disabled and
 * then hidden and a tip is shown. When deviceID is set, the other player is also sent a
 * notification through ObteZowork.
 */
using GemTD_API.Communication.Response;
using ObteZo;
using UnityEngine;
using UnityEngine.UI;

public class FriendAddPanelItem : MonoBehaviour {
    public Image headImage;
    public Text playerName;
    public Button addButton;
    public Text levelText;
    public string OpenId;
    public string deviceID;
    public GameObject tipText;
    public Button requestButton;

    public void sendFriendRequest () {
        requestButton.enabled = false;
        ApiManager.NewFriendRequest(OpenId);
        requestButton.gameObject.SetActive(false);
        tipText.SetActive(true);
        if (!string.IsNullOrEmpty(deviceID))
        {
            ObteZowork.SendPlayerInteractFriendMessageNotify(deviceID);
        }
	}

}
