using System;
using System.Collections.Generic;
using GemTD_API.Communication.Response;
using GemTD_API.DataAccess.Model;
using LitJson;
using UnityEngine;

/// <summary>
/// Synchronous client of the game's HTTP API (stubs/Server answers it). Every call blocks until the
/// answer comes (GET 6 s, POST 12 s timeouts in HttpUtils) and throws on a failed request.
/// User-scoped calls send the player's device id (and name) so the server knows who asks.
/// </summary>
public static class ApiManager
{
    private static string Url(string route)
    {
        return "http://" + GlobalManager.serverIP + ":" + GlobalManager.apiPort + "/api/" + route;
    }

    private static string Q(string name, object value)
    {
        return name + "=" + Uri.EscapeDataString(value == null ? string.Empty : value.ToString());
    }

    // The device id is set on the user data at StartGame; before that it is the device's own id.
    private static string DeviceID()
    {
        UserData userData = GlobalManager.getUserData();
        if (userData != null && !string.IsNullOrEmpty(userData.DeviceID))
        {
            return userData.DeviceID;
        }
        return SystemInfo.deviceUniqueIdentifier;
    }

    // Who asks: device id and current name, sent with every user-scoped call.
    private static string Me()
    {
        UserData userData = GlobalManager.getUserData();
        return Q("deviceID", DeviceID()) + "&" + Q("myName", userData == null ? null : userData.Name);
    }

    private static T Get<T>(string route, string query)
    {
        return JsonMapper.ToObject<T>(HttpUtils.HttpGetWithToken(Url(route), query));
    }

    private static T Post<T>(string route, string body)
    {
        return JsonMapper.ToObject<T>(HttpUtils.HttpPostWithToken(Url(route), body));
    }

    // Runs on Splash before any login, so no user data (and no token) is needed.
    public static VersionResponse GetGameVersion(string channel)
    {
        return JsonMapper.ToObject<VersionResponse>(HttpUtils.HttpGet(Url("GetGameVersion"), Q("channel", channel)));
    }

    // Result false: the name is taken by another player.
    public static ResponseBase SaveNickName(string name)
    {
        UserData userData = GlobalManager.getUserData();
        string token = userData == null ? "" : userData.Token;
        string body = Q("deviceID", DeviceID()) + "&" + Q("name", name);
        return JsonMapper.ToObject<ResponseBase>(HttpUtils.HttpPost(Url("SaveNickName"), body, token));
    }

    public static Response<List<UserBriefInfo>> GetFriendList()
    {
        return Get<Response<List<UserBriefInfo>>>("GetFriendList", Me());
    }

    // Unread friend requests (Type 1) and gold gifts (Type 2) sent to the player.
    public static Response<List<FriendMessageInfo>> FriendRequestList()
    {
        return Get<Response<List<FriendMessageInfo>>>("FriendRequestList", Me());
    }

    // status 1 accepts, 2 refuses.
    public static void ProcessFriendRequest(string id, int status)
    {
        Post<ResponseBase>("ProcessFriendRequest", Me() + "&" + Q("id", id) + "&" + Q("status", status));
    }

    public static void NewFriendRequest(string openId)
    {
        Post<ResponseBase>("NewFriendRequest", Me() + "&" + Q("openId", openId));
    }

    public static void SetMessageRead(string id)
    {
        Post<ResponseBase>("SetMessageRead", Me() + "&" + Q("id", id));
    }

    // ErrorMsg is the text shown to the player, on success too.
    public static ResponseBase GiveGold(string openId)
    {
        return Post<ResponseBase>("GiveGold", Me() + "&" + Q("openId", openId));
    }

    public static Response<PagedResult<UserBriefInfo>> SearchUser(string id, int page = 1)
    {
        return Get<Response<PagedResult<UserBriefInfo>>>("SearchUser", Me() + "&" + Q("id", id) + "&" + Q("page", page));
    }

    // rankType: 0 level, 1 ladder, 2 gold, 3 wave (Damage), 4 chicken count.
    public static List<UserT> List(int rankType)
    {
        return Get<List<UserT>>("List", Q("rankType", rankType));
    }

    // The player's place (from 1) on the board of rankType; 0 when not on it.
    public static int Rank(string deviceID, int rankType)
    {
        return Get<Response<int>>("Rank", Q("deviceID", deviceID) + "&" + Q("rankType", rankType)).Data;
    }

    public static GetInvitationInfoResponse GetInvitationInfo(int invitationID)
    {
        return Get<GetInvitationInfoResponse>("GetInvitationInfo", Q("invitationID", invitationID));
    }

    public static CreateInvitationResponse CreateInvitation(string deviceID)
    {
        return Post<CreateInvitationResponse>("CreateInvitation", Q("deviceID", deviceID));
    }

    public static ReceiveInvitationCoinResponse ReceiveInvitationCoin(int invitationID)
    {
        return Post<ReceiveInvitationCoinResponse>("ReceiveInvitationCoin", Q("invitationID", invitationID));
    }
}
