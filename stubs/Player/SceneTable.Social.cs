// The host's scene table: the social panels of the lobby scene "Main" (rank rows, friends, invite code, the team-up
// room and its friend list) and the list item prefabs they hold.
using System;
using BelvoTix;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static partial class SceneTable
{
    static partial void Social()
    {
        // A rank row shows its background only on the player's own row (RankPanelItem.setRank).
        Engine.prefabFields["RankPanel.rankContentPanelItem"] = () =>
        {
            GameObject g = Asset("rankContentPanelItem", null, new[] { typeof(RankPanelItem) });
            g.GetComponent<RankPanelItem>().bgImage.gameObject.SetActive(false);
            return g;
        };
        PrefabField("FriendPanel.friendPanelItemPerfab", null, typeof(FriendPanelItem));
        PrefabField("FriendAddPanel.friendAddPanelItemPerfab", null, typeof(FriendAddPanelItem));
        PrefabField("FriendMsgPanel.friendMsgPanelItemPerfab", null, typeof(FriendMsgPanelItem));
        PrefabField("FriendMsgPanel.friendMsgGoldPerfab", null, typeof(FriendsMsgGoldItem));
        PrefabField("MatchFriendPanel.matchFriendPanelItemPerfab", null, typeof(MatchFriendPanelItem));
        PrefabField("MatchBattlePanel.customRoomUserPanelPrefab", null, typeof(CustomRoomUserPanel));

        // The lobby (SceneTable.Lobby.cs) holds the panels closed; the social components go on them here.
        AddTo("Main", () =>
        {
            GameObject ui = GameObject.Find("UI");
            // The request badges hide with their parent: the main menu's friend button and the friend panel's own.
            FriendButton button = Child(ui, "friendButton", typeof(FriendButton)).GetComponent<FriendButton>();
            button.messageCount = Child(Child(button.gameObject, "badge"), "messageCount", typeof(Text)).GetComponent<Text>();
            GameObject friends = ui.transform.Find("friendPanel").gameObject;
            FriendPanel friendPanel = friends.AddComponent<FriendPanel>();
            friendPanel.messageCount = Child(Child(friends, "badge"), "messageCount", typeof(Text)).GetComponent<Text>();
            friendPanel.messageCountMainUI = button.messageCount;
            GameObject add = Child(friends, "friendAddPanel", typeof(FriendAddPanel), typeof(UIPanelBase));
            GameObject msg = Child(friends, "friendMsgPanel", typeof(FriendMsgPanel), typeof(UIPanelBase));
            ui.transform.Find("invitePanel").gameObject.AddComponent<InvitePanel>();
            // The team-up room, with the friends to invite inside it.
            GameObject room = Child(ui, "matchBattlePanel", typeof(MatchBattlePanel));
            GameObject match = Child(room, "matchFriendPanel", typeof(MatchFriendPanel));
            // Each list has its own rows ("contentPanel" and "content" are other lists' names in the lobby too).
            foreach (MonoBehaviour list in new MonoBehaviour[] { friendPanel, add.GetComponent<FriendAddPanel>(), msg.GetComponent<FriendMsgPanel>(), match.GetComponent<MatchFriendPanel>() })
                Child(list.gameObject, "contentPanel");
            Child(room, "content");
            add.SetActive(false);
            msg.SetActive(false);
            room.SetActive(false);
        });
    }
}
