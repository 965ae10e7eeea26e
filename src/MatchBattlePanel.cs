/*
 * Keeps a room's player list in step with the user panels under content. SetPlayer removes any
 * existing entry for an ID before adding a new panel, so each ID appears once. RemoveUserPanel
 * drops an ID from both the list and the panels. Room and player settings go through ObteZowork
 * custom properties, and StartBattle passes the current list to the team queue.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ObteZo;



public class MatchBattlePanel : BelvoTix.MonoBehaviourBase
{
    public List<RangerPlayer> players = new List<RangerPlayer>();
    public GameObject content;
    public GameObject customRoomUserPanelPrefab;
    public GameObject loadingPanel;
    public GameObject startButton;

    public UnityEngine.UI.Text txtRoomTitle;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {

    }

    void OnEnable()
    {
        SetRoomTitle();
    }

    public void SetRoomTitle()
    {
        // Any mode other than Melee or Team leaves the title text unchanged.
        switch (GlobalManager.MatchBattleModeCategory)
        {
            case ModeCategory.Melee:
                txtRoomTitle.text = "混战模式";
                break;
            case ModeCategory.Team:
                txtRoomTitle.text = "团战模式";
                break;
        }
    }

    public void Refresh()
    {
        // Refresh clears both the panels and the list together and shows the loading panel;
        // nothing in this class hides it again.
        content.RemoveAllChildren();
        players = new List<RangerPlayer>();

        loadingPanel.SetActive(true);
    }

    public void StartBattle()
    {
        ObteZowork.StartTeamQueueUp(players);
        playSoundEffect("sound-ui-opera");
    }

    public void RemoveUserPanel(string userID)
    {

        if (players.Count > 0)
        {
            int index = players.FindIndex(a => a.ID == userID);
            if (index >= 0)
            {
                players.RemoveAt(index);
            }
        }
        foreach (Transform child in content.transform)
        {
            CustomRoomUserPanel cru = child.GetComponent<CustomRoomUserPanel>();
            // Every child is expected to carry a CustomRoomUserPanel. All children matching the ID
            // are destroyed, not just the first.
            if (cru.userID == userID)
            {
                Destroy(child.gameObject);
            }
        }
    }

    public void SetCustomBateleMode(ModeCategory modeCategory)
    {
        // Only the master client writes the room mode, and only while in a room.
        if (ObteZowork.room != null && ObteZowork.IsMasterClient)
        {
            Hashtable properties = new Hashtable();
            properties.Add("ROOM_CUSTOM_MODE", modeCategory);
            ObteZowork.room.SetCustomProperties(properties, null, false);
        }
    }

    public void SetPlayerCustomRank(int rank)
    {
        if (ObteZowork.player != null)
        {
            Hashtable properties = new Hashtable();
            properties.Add("PLAYER_RANK", rank);
            ObteZowork.player.SetCustomProperties(properties, null, false);
        }
    }

    public void CloseButtonClick()
    {
        if (ObteZowork.room != null)
        {
            ObteZowork.LeaveRoom();
        }
        this.gameObject.SetActive(false);
        playSoundEffect("sound-ui-opera");
    }

    public void SetPlayer(RangerPlayer player)
    {
        if(player == null)
        {
            return;
        }

        // 先移除原有控件
        RemoveUserPanel(player.ID);

        // 添加控件
        GameObject go = Instantiate(customRoomUserPanelPrefab, content.transform);
        // Because RemoveUserPanel ran first, calling SetPlayer twice for one ID leaves one list
        // entry and one live panel; Destroy is deferred, so the old panel disappears at the end of
        // the frame.
        CustomRoomUserPanel panel = go.GetComponent<CustomRoomUserPanel>();
        panel.userID = player.ID;
        string img =  player.GetHeadUrl();
        if (!string.IsNullOrEmpty(img))
        {
            AsyncImageDownload.Instance.SetAsyncImage(img, panel.image);
        }
        panel.txtNickName.text = player.NickName;

        // The list grows in join order, and StartBattle sends it in that order.
        players.Add(player);
    }

    public void SetPlayerImage(RangerPlayer player)
    {
        if (player == null)
        {
            return;
        }

        string img = string.Empty;
        Hashtable properties = player.CustomProperties;
        // The image URL comes from the player's "PLAYER_CUSTOM_HEAD_IMAGE" property; if it is
        // missing or empty, nothing changes.
        if (properties != null && properties["PLAYER_CUSTOM_HEAD_IMAGE"] != null)
        {
            img = (string)properties["PLAYER_CUSTOM_HEAD_IMAGE"];
        }

        if (string.IsNullOrEmpty(img))
        {
            return;
        }

        foreach (Transform child in content.transform)
        {
            CustomRoomUserPanel cru = child.GetComponent<CustomRoomUserPanel>();
            if (cru.userID == player.ID)
            {
                // The download is skipped when the panel already shows this URL; the loop stops at
                // the first panel with the ID.
                if (cru.imageUrl == img)
                {
                    return;
                }
                AsyncImageDownload.Instance.SetAsyncImage(img, cru.image);
                cru.imageUrl = img;
                break;
            }
        }
    }
}
