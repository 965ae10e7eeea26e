/*
 * Exercises the Splash scene. It covers resuming a saved user, the version check against a local
 * server, and guest, nickname and WX logins. It also covers starting and logging out, the flag
 * picker, the sensitive-word filter, token headers on HTTP calls and the PlayerPrefs round trip of
 * user data. Boot resets the save and the static login flags before every scene load, so tests
 * don't carry state into each other. WaitFor, FreePort, Server and Console support the networked
 * and URL-opening cases.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using BelvoTix;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class SplashTests
{
    // Splash on a fresh save folder, with user saved first (or none); the version check is skipped
    // unless checkVersion.
    private static SplashUIController Boot(UserData user, bool checkVersion = false, bool binding = false)
    {
        Host.Fresh();
        // Setting isVerGameVersion to true marks the version as already checked, which is how the
        // check is skipped.
        GlobalManager.isVerGameVersion = !checkVersion;
        // serverDateStr and isBindingWechat are static, so they are reset here or they would carry
        // over from an earlier test.
        GlobalManager.serverDateStr = null;
        GlobalManager.isBindingWechat = binding;
        if (user != null) GlobalManager.saveUserData(user);
        SceneManager.Load("Splash");
        Engine.Frame();
        return Host.Find<SplashUIController>();
    }

    // Frames until the worker thread's answer has been handled, at most five seconds.
    private static void WaitFor(Func<bool> done)
    {
        // It returns quietly when time runs out; the caller's assertions then report the failure.
        for (int i = 0; i < 250 && !done(); i++) { Engine.Frame(); Thread.Sleep(20); }
    }

    private static int FreePort()
    {
        // Port 0 lets the system choose. The listener is stopped at once, so the port is only
        // known to have been free at that moment.
        TcpListener l = new TcpListener(IPAddress.Loopback, 0);
        l.Start();
        try { return ((IPEndPoint)l.LocalEndpoint).Port; } finally { l.Stop(); }
    }

    // The server stand-in with its lobby on a free port, so that it starts beside another one.
    private static ServerProcess Server(params string[] settings)
    {
        // GAME_TCP_PORT is appended after the caller's name and value pairs.
        return new ServerProcess(settings.Concat(new[] { "GAME_TCP_PORT", FreePort().ToString() }).ToArray());
    }

    // What action prints (Application.OpenURL prints the address it opens).
    private static string Console(Action action)
    {
        TextWriter old = System.Console.Out;
        StringWriter output = new StringWriter();
        System.Console.SetOut(output);
        // Console.Out is restored in finally, so output is captured only for the action, even if
        // it throws.
        try { action(); } finally { System.Console.SetOut(old); }
        return output.ToString();
    }

    [Fact]
    public void SavedUserResumesOnTheStartPanelElseTheLoginPanelShows()
    {
        SplashUIController ui = Boot(new UserData { Name = "老兵" });
        Assert.True(ui.startPanel.activeSelf && !ui.loginPanel.activeSelf);
        Assert.Equal("老兵", ui.nameText.text);

        ui = Boot(null);
        Assert.True(ui.loginPanel.activeSelf && !ui.startPanel.activeSelf);
    }

    [Theory]
    [InlineData("1.0.0", false)]
    [InlineData("0.9.9", false)]
    [InlineData("1.0.1", true)]
    public void VersionCheckPassesUnlessTheServerIsNewer(string serverVersion, bool newer)
    {
        // The rows 1.0.0 and 0.9.9 pass and 1.0.1 does not, so only a server version above the
        // game's counts as newer. The redirect URL setting is what OK then opens.
        using (Server("GAME_VERSION", serverVersion, "GAME_REDIRECT_URL", "http://127.0.0.1/update"))
        {
            SplashUIController ui = Boot(null, true);
            WaitFor(() => !ui.loadingPanel.activeSelf);
            ConfirmPanel confirm = Host.Find<ConfirmPanel>();
            // A pass sets isVerGameVersion and shows no confirm. A newer server leaves the flag
            // false and asks with text 166.
            Assert.True(!ui.loadingPanel.activeSelf && GlobalManager.isVerGameVersion == !newer && (confirm != null) == newer);
            if (newer)
            {
                Assert.Equal(GameData.getText("166"), confirm.txtContent.text);
                Assert.Contains("OpenURL: http://127.0.0.1/update", Console(() => Host.Press(confirm.OKClick)));
            }
        }
    }

    [Fact]
    public void VersionCheckWithTheServerDownOffersOnlyAReload()
    {
        // Nothing listens on a free port, so the check gets no answer.
        GlobalManager.apiPort = FreePort();
        SplashUIController ui = Boot(null, true);
        WaitFor(() => Host.Find<ConfirmPanel>() != null);
        ConfirmPanel confirm = Host.Find<ConfirmPanel>();
        Assert.Equal(GameData.getText("167"), confirm.txtContent.text);
        // With the server down, only OK is offered, and the loading panel stays up.
        Assert.True(!confirm.btnCancel.gameObject.activeSelf && ui.loadingPanel.activeSelf);

        Host.Press(confirm.OKClick);
        Engine.Frame();
        // OK reloads Splash, which the new controller instance shows.
        Assert.True(SceneManager.activeSceneName == "Splash" && Host.Find<SplashUIController>() != ui);
    }

    [Fact]
    public void GuestLoginNeedsThePrivacyToggleThenSavesAGuestAndStarts()
    {
        SplashUIController ui = Boot(null);
        // With the privacy toggle off, the guest login stops at tip 92: no confirm appears and no
        // user is saved.
        ui.toglePrivacy.isOn = false;
        Host.Press(ui.onGuestLogin);
        Assert.Equal(GameData.getText("92"), Host.Tip());
        Assert.True(Host.Find<ConfirmPanel>() == null && GlobalManager.getUserData() == null);

        ui.toglePrivacy.isOn = true;
        Host.Press(ui.onGuestLogin);
        Host.Press(Host.Find<ConfirmPanel>().OKClick);
        UserData user = GlobalManager.getUserData();
        // The guest name is a fixed prefix followed by eight digits.
        Assert.Matches("^游客[0-9]{8}$", user.Name);
        Assert.True(user.IsGuest && user.IsInited);
        // After 1.5 seconds the scene is checked; a new guest's first start goes to Training.
        Host.Wait(1.5f);
        Assert.Equal("Training", SceneManager.activeSceneName);
    }

    [Fact]
    public void SetNicknameRejectsSensitiveAndTakenNamesThenSavesTheSuggestion()
    {
        using (ServerProcess server = Server())
        {
            string url = "http://127.0.0.1:" + server.ApiPort + "/api/SaveNickName";
            // A post as another device id takes the name first, so the same name from this player
            // must be refused.
            HttpUtils.HttpPost(url, "deviceID=other&name=" + Uri.EscapeDataString("老王"));
            SplashUIController ui = Boot(null);
            Host.Press(ui.onWxLogin);

            ui.inputField.text = "坦克管理员";
            Host.Press(ui.onSetNameOk);
            Assert.Equal(GameData.getText("170"), Host.Tip());
            // The spaces around the taken name still hit the taken check, so the input is trimmed
            // before it is compared.
            ui.inputField.text = " 老王 ";
            Host.Press(ui.onSetNameOk);
            Assert.Equal("昵称已存在", Host.Tip());
            // Both refusals leave the saved name empty.
            Assert.Equal(string.Empty, GlobalManager.getUserData().Name);

            // ChangeName fills the field with a suggestion. Saving it sets the name and ends guest
            // status.
            Host.Press(ui.ChangeName);
            string name = ui.inputField.text;
            Host.Press(ui.onSetNameOk);
            Assert.True(GlobalManager.getUserData().Name == name && !GlobalManager.getUserData().IsGuest);
            // Posting the suggestion from another device answers false, showing it is now
            // registered on the server.
            Assert.Contains("false", HttpUtils.HttpPost(url, "deviceID=other2&name=" + Uri.EscapeDataString(name)));
            Host.Wait(1.5f);
            Assert.Equal("Training", SceneManager.activeSceneName);
        }
    }

    [Fact]
    public void WechatLoginOfAUserWithoutANameOffersTheNickname()
    {
        // WXApi.nickName is what the WX login reports, and it is put in the name field for the
        // user to confirm.
        WXApi.nickName = "微信玩家";
        SplashUIController ui = Boot(null);
        Host.Press(ui.onWxLogin);
        Assert.True(ui.setNamePanel.activeSelf && !ui.loginPanel.activeSelf && !ui.loadingPanel.activeSelf);
        Assert.Equal("微信玩家", ui.inputField.text);
        // The login saves a token with the wx- prefix before any name is set.
        Assert.StartsWith("wx-", GlobalManager.getUserData().Token);
    }

    [Fact]
    public void WechatBindingKeepsTheGuestsProgressAndAddsTheToken()
    {
        WXApi.nickName = "绑定玩家";
        // binding: true makes Splash open the bind panel instead of the login panel for this
        // guest.
        SplashUIController ui = Boot(new UserData { Name = "游客12345678", IsGuest = true, Gold = 900 }, binding: true);
        Assert.True(ui.wechatBindPanel.activeSelf && !ui.loginPanel.activeSelf);

        Host.Press(ui.onWechatBindClicked);
        UserData user = GlobalManager.getUserData();
        Assert.StartsWith("wx-", user.Token);
        // Binding adds the WX nickname and token to the same user data, so the 900 gold stays; it
        // then asks for a name.
        Assert.Equal(new object[] { "绑定玩家", 900, true }, new object[] { user.WxNickName, user.Gold, ui.setNamePanel.activeSelf });
        Assert.Equal("绑定玩家", ui.inputField.text);
        // The binding flag is cleared once the bind is done.
        Assert.False(GlobalManager.isBindingWechat);
    }

    [Fact]
    public void FirstStartGoesToTrainingThroughLoadingLaterStartsToMain()
    {
        SplashUIController ui = Boot(new UserData { Name = "新兵" });
        // A first start sets MainGuided to 1 and goes through the loading scene to Training. The
        // later start, with MainGuided already 1, goes to Main.
        Host.Press(ui.StartGame);
        Assert.Equal(new object[] { 1, ModeCategory.Training, "Training" },
            new object[] { GlobalManager.getUserData().MainGuided, GlobalManager.modeCategory, GlobalManager.loadingSceneName });
        Host.Wait(1.5f);
        Assert.Equal("Training", SceneManager.activeSceneName);

        SceneManager.Load("Splash");
        Engine.Frame();
        Host.Press(Host.Find<SplashUIController>().StartGame);
        Host.Wait(1.5f);
        Assert.Equal("Main", SceneManager.activeSceneName);
    }

    [Fact]
    public void LogoutAfterTheConfirmForgetsTheUserAndReturnsToLogin()
    {
        SplashUIController ui = Boot(new UserData { Name = "老兵" });
        Host.Press(ui.onLogout);
        // Logout needs the confirm. Once it is accepted, the user data is gone and Splash shows
        // login.
        Host.Press(Host.Find<ConfirmPanel>().OKClick);
        Host.Wait(1.5f);
        Assert.Null(GlobalManager.getUserData());
        Assert.True(Host.Find<SplashUIController>().loginPanel.activeSelf);
    }

    [Fact]
    public void PickedFlagIsSavedAndShownAndThePrivacyPageOpens()
    {
        SplashUIController ui = Boot(null);
        Host.Press(ui.ShowFlagPanel);
        FlagImage[] flags = ui.flagPanel.GetComponentsInChildren<FlagImage>();
        Assert.True(flags.Length > 1);
        // The second flag is picked. Its sprite name is saved under playerImagePrefKey and put on
        // the flag button.
        Host.Press(flags[1].ImageClick);
        Assert.False(ui.flagPanel.activeSelf);
        Assert.Equal(flags[1].flagImage.sprite.name, PlayerPrefs.GetString(GlobalManager.playerImagePrefKey));
        Assert.Equal(flags[1].flagImage.sprite.name, ui.btnFlag.GetComponent<Image>().sprite.name);

        // The privacy button opens its page through Application.OpenURL, so the address appears in
        // the captured output.
        Assert.Contains("OpenURL: https://www.jianshu.com/p/05c0a41be1db", Console(() => Host.Press(ui.PrivacyPolicyClick)));
    }

    [Fact]
    public void SensitiveWordsMatchAnywhereInTheName()
    {
        SplashUIController ui = Boot(null);
        // A word inside longer text counts, as in the first three names; the last name has none.
        Assert.Equal(new[] { true, true, true, false },
            new[] { "Motherfucker", "我是官方人员", "滚出中国", "勇敢的坦克兵" }.Select(ui.IsHaveSensitiveLyrics));
    }

    [Fact]
    public void BearerHeaderGoesOnlyWithANonEmptyToken()
    {
        int port = FreePort();
        List<string> headers = new List<string>();
        using (HttpListener listener = new HttpListener())
        {
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            new Thread(() =>
            {
                // The loop's third part closes each response only after its header is recorded. A
                // missing header is stored as none.
                for (HttpListenerContext c; headers.Count < 4; c.Response.Close())
                    headers.Add((c = listener.GetContext()).Request.Headers["Authorization"] ?? "none");
            }).Start();
            string url = "http://127.0.0.1:" + port + "/api/x";
            // Each token is sent once by GET and once by POST. The empty token adds no header, and
            // tok adds Bearer tok.
            foreach (string token in new[] { "", "tok" }) { HttpUtils.HttpGet(url, "a=1", token); HttpUtils.HttpPost(url, "a=1", token); }
        }
        Assert.Equal(new[] { "none", "none", "Bearer tok", "Bearer tok" }, headers);
    }

    [Fact]
    public void UserDataRoundTripsThroughPlayerPrefsAndIsSharedUntilThen()
    {
        Host.Fresh();
        GameData.initUserData(new UserData { Name = "老兵", Gold = 777, IsGuest = true });
        UserData user = GlobalManager.getUserData();
        // Until user data is reloaded, getUserData hands back the same instance, so AddGold's 3
        // shows on user: 777 becomes 780.
        Assert.Same(user, GlobalManager.getUserData());
        GlobalManager.AddGold(3);
        Assert.Equal(780, user.Gold);

        PlayerPrefs.Reload();
        // The JSON under the UserData key already holds 780, so AddGold's change was saved.
        string json = PlayerPrefs.GetString("UserData");
        // resetUserData drops the user held in memory. Once the key's value is written back, the
        // next getUserData builds a new instance from it.
        GameData.resetUserData();
        Assert.Null(GlobalManager.getUserData());
        PlayerPrefs.SetString("UserData", json);
        UserData read = GlobalManager.getUserData();
        Assert.NotSame(user, read);
        // The heroes survive the trip too, including the unlocked flag of the one set for battle.
        Assert.Equal(new object[] { "老兵", 780, true, user.Heros.Count, true },
            new object[] { read.Name, read.Gold, read.IsGuest, read.Heros.Count, read.Heros.Single(h => h.IsBattle).IsUnLocked });
    }
}
