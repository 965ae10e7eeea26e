/*
 * One row in the match-invite friend list; MatchFriendPanel fills its fields and sets userID to
 * the friend's device ID.
 */
using ObteZo;
using UnityEngine;
using UnityEngine.UI;

using GemTD_API.DataAccess.Model;

public class MatchFriendPanelItem : MonoBehaviour {

    public Image iconImage;
    public Text txtName;
    public Button inviteButton;
    public string userID;
    public Text txtStatus;
    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    public void InviteButtonClick()
    {
        // An invite is sent only when a room exists with a positive ID; otherwise the button still
        // changes to its sent look.
        if (ObteZowork.room != null)
        {
            int roomID = ObteZowork.room.ID;
            if (roomID > 0)
            {
                ObteZowork.SendPlayerInteractMatchInvite(userID, roomID);
            }
        }
        //邀请成功
        inviteButton.enabled = false;
        //5秒之后恢复按钮状态
        Invoke("InviteButtonRecover", 5);
        inviteButton.GetComponent<Image>().color = Color.gray;
        inviteButton.GetComponentInChildren<Text>().text = "已发送";
    }

    /// <summary>
    /// Called by name through Invoke, 5 seconds after a click, to restore the enabled, white,
    /// "invite" look.
    /// </summary>
    private void InviteButtonRecover()
    {
        inviteButton.enabled = true;
        inviteButton.GetComponent<Image>().color = Color.white;
        inviteButton.GetComponentInChildren<Text>().text = "邀请"; 
    }
}
