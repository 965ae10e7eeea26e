// Stand-in for the game's HTTP API (the routes src/ApiManager.cs calls), answering from memory.
// GET takes its parameters in the query, POST in a form body; a Bearer token is ignored. Users are
// keyed by device id (their OpenId is the same id), made on first sight of a deviceID parameter.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using LitJson;

class Api
{
    // No call of the game uploads progress, so Level, Gold, Damage and ChickenCount stay 0 here. No
    // call joins through an invite code either: each new invitation counts GAME_INVITED players.
#pragma warning disable 0649
    class User
    {
        public string DeviceID, OpenId, Name = "", HeadImgUrl = "", ImageName = "";
        public int Level, Gold, Damage, ChickenCount;
        public HashSet<string> Friends = new HashSet<string>();
    }

    // Type 1 friend request, 2 gold gift; addressed To a device id From another.
    class Message
    {
        public int ID, Type, Gold;
        public string From, To;
        public bool Read;
    }

    class Invitation
    {
        public int ID, Count, Total, Unclaimed;
        public string Owner;
    }
#pragma warning restore 0649

    const int GiftGold = 100, InviteGold = 100;
    const int PageSize = 20;

    readonly string version, redirectUrl, serverDate;
    readonly HttpListener listener = new HttpListener();
    readonly Dictionary<string, User> users = new Dictionary<string, User>();
    readonly List<Message> messages = new List<Message>();
    readonly Dictionary<int, Invitation> invitations = new Dictionary<int, Invitation>();
    int nextMessage = 1, nextInvitation = 1001;
    readonly int invited = int.Parse(Program.Setting("GAME_INVITED", "0"));

    public Api(string version, string redirectUrl, string serverDate)
    {
        this.version = version;
        this.redirectUrl = redirectUrl;
        this.serverDate = serverDate;
    }

    public void Start(int port)
    {
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        listener.Start();
    }

    public void Run()
    {
        while (true)
        {
            HttpListenerContext ctx = listener.GetContext();
            try
            {
                Handle(ctx);
            }
            catch (Exception e)
            {
                Program.Log("http error " + e.Message);
            }
        }
    }

    void Handle(HttpListenerContext ctx)
    {
        var p = new Dictionary<string, string>();
        string raw = ctx.Request.RawUrl;
        int q = raw.IndexOf('?');
        if (q >= 0) Parse(raw.Substring(q + 1), p);
        if (ctx.Request.HasEntityBody)
        {
            using (var sr = new StreamReader(ctx.Request.InputStream, Encoding.UTF8)) Parse(sr.ReadToEnd(), p);
        }
        string path = q >= 0 ? raw.Substring(0, q) : raw;
        string route = path.Substring(path.LastIndexOf('/') + 1);

        object answer = Answer(route, p);
        ctx.Response.StatusCode = answer == null ? 404 : 200;
        string json = JsonMapper.ToJson(answer ?? Base(false, "unknown route"));
        Program.Log("http " + ctx.Request.HttpMethod + " " + path + " " + string.Join("&", p.Select(kv => kv.Key + "=" + kv.Value))
            + " -> " + (json.Length > 300 ? json.Substring(0, 300) + "..." : json));
        byte[] bytes = Encoding.UTF8.GetBytes(json);
        ctx.Response.ContentType = "application/json; charset=utf-8";
        ctx.Response.ContentLength64 = bytes.Length;
        ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
        ctx.Response.Close();
    }

    static void Parse(string s, Dictionary<string, string> into)
    {
        foreach (string pair in s.Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
        {
            int i = pair.IndexOf('=');
            string k = i < 0 ? pair : pair.Substring(0, i);
            string v = i < 0 ? "" : pair.Substring(i + 1);
            into[Uri.UnescapeDataString(k.Replace('+', ' '))] = Uri.UnescapeDataString(v.Replace('+', ' '));
        }
    }

    static object Base(bool result, string msg)
    {
        return new { Result = result, ErrorMsg = msg };
    }

    static object Brief(User u)
    {
        return new { u.DeviceID, u.OpenId, u.Name, u.HeadImgUrl, u.Level };
    }

    User Find(string openId)
    {
        return users.Values.FirstOrDefault(u => u.OpenId == openId);
    }

    // rankType: 0 level, 1 ladder (level), 2 gold, 3 wave (Damage), 4 chicken count.
    List<User> Board(int rankType)
    {
        Func<User, int> key = u => rankType == 2 ? u.Gold : rankType == 3 ? u.Damage : rankType == 4 ? u.ChickenCount : u.Level;
        return users.Values.OrderByDescending(key).ThenBy(u => u.DeviceID, StringComparer.Ordinal).ToList();
    }

    object Answer(string route, Dictionary<string, string> p)
    {
        Func<string, string> arg = k => p.TryGetValue(k, out string v) ? v : "";
        Func<string, int> num = k => int.TryParse(arg(k), out int n) ? n : 0;

        User me = null;
        string deviceID = arg("deviceID");
        if (deviceID != "")
        {
            if (!users.TryGetValue(deviceID, out me)) users[deviceID] = me = new User { DeviceID = deviceID, OpenId = deviceID };
            if (arg("myName") != "") me.Name = arg("myName");
        }

        switch (route)
        {
            case "GetGameVersion":
                return new
                {
                    Result = true, ErrorMsg = "", GameVersion = version, RedirectURL = redirectUrl,
                    ServerDate = serverDate ?? DateTime.Now.ToString("yyyyMMdd")
                };
            case "Rank":
                return new { Result = true, ErrorMsg = "", Data = me == null ? 0 : Board(num("rankType")).IndexOf(me) + 1 };
            case "List":
                return Board(num("rankType")).Take(100).Select((u, i) => new
                {
                    Rank = i + 1, u.DeviceID, u.Name, u.ImageName, u.Level, u.Gold, u.Damage, u.ChickenCount
                }).ToList();
            case "GetInvitationInfo":
            {
                if (!invitations.TryGetValue(num("invitationID"), out Invitation inv)) return Base(false, "no such invitation");
                return new
                {
                    Result = true, ErrorMsg = "", TotalInvitationCount = inv.Count, TotalCoinCount = inv.Total,
                    UnclaimedCoinCount = inv.Unclaimed
                };
            }
            case "ReceiveInvitationCoin":
            {
                if (!invitations.TryGetValue(num("invitationID"), out Invitation inv)) return Base(false, "no such invitation");
                inv.Unclaimed = 0;
                return Base(true, "");
            }
        }

        string[] userRoutes = { "SaveNickName", "GetFriendList", "FriendRequestList", "NewFriendRequest", "ProcessFriendRequest",
            "SetMessageRead", "GiveGold", "SearchUser", "CreateInvitation" };
        if (!userRoutes.Contains(route)) return null;
        if (me == null) return Base(false, "deviceID missing");
        switch (route)
        {
            case "SaveNickName":
            {
                string name = arg("name");
                if (name == "" || users.Values.Any(u => u != me && u.Name == name)) return Base(false, "昵称已存在");
                me.Name = name;
                return Base(true, "");
            }
            case "GetFriendList":
                return new { Result = true, ErrorMsg = "", Data = me.Friends.Select(id => Brief(users[id])).ToList() };
            case "FriendRequestList":
                return new
                {
                    Result = true, ErrorMsg = "",
                    Data = messages.Where(m => m.To == me.DeviceID && !m.Read).Select(m => new
                    {
                        ID = m.ID.ToString(), m.Type, users[m.From].Name, users[m.From].HeadImgUrl, users[m.From].Level, m.Gold
                    }).ToList()
                };
            case "NewFriendRequest":
            {
                User to = Find(arg("openId"));
                if (to == null || to == me || me.Friends.Contains(to.DeviceID)) return Base(false, "cannot add");
                if (!messages.Any(m => m.Type == 1 && !m.Read && m.From == me.DeviceID && m.To == to.DeviceID))
                    messages.Add(new Message { ID = nextMessage++, Type = 1, From = me.DeviceID, To = to.DeviceID });
                return Base(true, "");
            }
            case "ProcessFriendRequest":
            case "SetMessageRead":
            {
                Message m = messages.FirstOrDefault(x => x.ID.ToString() == arg("id") && x.To == me.DeviceID);
                if (m == null) return Base(false, "no such message");
                m.Read = true;
                if (route == "ProcessFriendRequest" && m.Type == 1 && num("status") == 1)
                {
                    me.Friends.Add(m.From);
                    users[m.From].Friends.Add(me.DeviceID);
                }
                return Base(true, "");
            }
            case "GiveGold":
            {
                User to = Find(arg("openId"));
                if (to == null) return Base(false, "没有这个玩家");
                messages.Add(new Message { ID = nextMessage++, Type = 2, Gold = GiftGold, From = me.DeviceID, To = to.DeviceID });
                return Base(true, "赠送成功");
            }
            case "SearchUser":
            {
                string id = arg("id");
                List<User> found = users.Values.Where(u => u.DeviceID == id || u.OpenId == id || (u.Name != "" && u.Name.Contains(id))).ToList();
                int page = Math.Max(1, num("page"));
                return new
                {
                    Result = true, ErrorMsg = "",
                    Data = new { recordCount = found.Count, list = found.Skip((page - 1) * PageSize).Take(PageSize).Select(Brief).ToList() }
                };
            }
            case "CreateInvitation":
            {
                Invitation inv = invitations.Values.FirstOrDefault(i => i.Owner == me.DeviceID);
                if (inv == null)
                {
                    inv = new Invitation { ID = nextInvitation++, Owner = me.DeviceID, Count = invited, Total = invited * InviteGold, Unclaimed = invited * InviteGold };
                    invitations[inv.ID] = inv;
                }
                return new { Result = true, ErrorMsg = "", InvitationID = inv.ID };
            }
        }
        return null;
    }
}
