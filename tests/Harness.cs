using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Builds scenes as the host does (its scene table), on a fresh engine and an empty save folder.</summary>
public static class Host
{
    static Host() { SceneTable.Register(); }

    /// <summary>A fresh engine and save folder, then the named scene, run until its Start has happened.</summary>
    public static void Boot(string scene)
    {
        Fresh();
        SceneManager.Load(scene);
        Engine.Frame();
    }

    /// <summary>A fresh engine, save folder and game statics, as a new start of the program has.</summary>
    public static void Fresh()
    {
        Engine.Reset();
        foreach (Type t in typeof(GlobalManager).Assembly.GetTypes().Where(t => !t.ContainsGenericParameters))
        {
            foreach (System.Reflection.FieldInfo f in t.GetFields(System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic))
                if (!f.IsLiteral && !f.IsInitOnly) f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
            t.TypeInitializer?.Invoke(null, null);
        }
        string dir = Path.Combine(Path.GetTempPath(), "tankgame-tests", Guid.NewGuid().ToString("N"));
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", dir);
        PlayerPrefs.Reload();
    }

    /// <summary>A new player's save, changed first by setup and saved, on a fresh start.</summary>
    public static UserData NewPlayer(Action<UserData> setup = null)
    {
        Fresh();
        GameData.initUserData();
        UserData user = GlobalManager.getUserData();
        if (setup != null) setup(user);
        GlobalManager.saveUserData(user);
        return user;
    }

    /// <summary>The Main scene for a new player, changed first by setup.</summary>
    public static UserData Lobby(Action<UserData> setup = null)
    {
        UserData user = NewPlayer(setup);
        SceneManager.Load("Main");
        Engine.Frame();
        return user;
    }

    /// <summary>A battle as the lobby starts it: a new player, the mode, then "Loading", which goes offline without a server.</summary>
    public static T Battle<T>(ModeCategory mode, Action<UserData> setup = null) where T : Component
    {
        NewPlayer(setup);
        GlobalManager.modeCategory = mode;
        SceneManager.Load("Loading");
        Wait(0.1f);
        return Find<T>();
    }

    /// <summary>What a button's onClick would call, then one frame.</summary>
    public static void Press(Action click) { click(); Engine.Frame(); }

    public static void Wait(float seconds) { Engine.RunSeconds(seconds); }

    public static T Find<T>() where T : Component { return UnityEngine.Object.FindObjectOfType<T>(); }

    /// <summary>The text of the current tip notice ("Tips"), or null.</summary>
    public static string Tip()
    {
        GameObject tips = GameObject.FindGameObjectWithTag("Tips");
        return tips == null ? null : tips.GetComponentInChildren<UnityEngine.UI.Text>().text;
    }
}

/// <summary>The server stand-in, started as its own process on free ports of this machine.</summary>
public sealed class ServerProcess : IDisposable
{
    private readonly Process process;
    public readonly int ApiPort;

    public ServerProcess(params string[] settings)
    {
        ApiPort = FreePort();
        string exe = Path.Combine(Root(), "stubs", "Server", "bin", "Debug", "net48", "Server.exe");
        ProcessStartInfo start = new ProcessStartInfo("mono", "\"" + exe + "\"") { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardInput = true };
        start.EnvironmentVariables["GAME_API_PORT"] = ApiPort.ToString();
        start.EnvironmentVariables["GAME_QUEUE_WAIT"] = "1";
        for (int i = 0; i + 1 < settings.Length; i += 2) start.EnvironmentVariables[settings[i]] = settings[i + 1];
        process = Process.Start(start);
        for (int i = 0; i < 100 && !Listening(ApiPort); i++) Thread.Sleep(100);
        Environment.SetEnvironmentVariable("GAME_API_PORT", ApiPort.ToString());
        GlobalManager.apiPort = ApiPort;
    }

    public void Dispose()
    {
        Environment.SetEnvironmentVariable("GAME_API_PORT", null);
        try { process.Kill(); } catch (InvalidOperationException) { }
        process.Dispose();
    }

    private static bool Listening(int port)
    {
        try { using (new TcpClient("127.0.0.1", port)) return true; }
        catch (SocketException) { return false; }
    }

    private static int FreePort()
    {
        TcpListener l = new TcpListener(System.Net.IPAddress.Loopback, 0);
        l.Start();
        int port = ((System.Net.IPEndPoint)l.LocalEndpoint).Port;
        l.Stop();
        return port;
    }

    private static string Root()
    {
        DirectoryInfo d = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
        while (!File.Exists(Path.Combine(d.FullName, "Game.sln"))) d = d.Parent;
        return d.FullName;
    }
}
