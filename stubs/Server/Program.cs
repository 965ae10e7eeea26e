// Stand-in for the game's server, plain and in memory, on the loopback only: the HTTP API that
// ApiManager calls (Api.cs) and the TCP lobby/battle server that NetWorkSend talks to (Lobby.cs).
// Settings (environment variables): GAME_API_PORT (30080), GAME_TCP_PORT (30001), GAME_VERSION
// ("1.0.0"), GAME_REDIRECT_URL, GAME_SERVER_DATE (today, yyyyMMdd), GAME_QUEUE_WAIT (3 seconds),
// GAME_INVITED (players each new invitation counts as joined through it, 0).
// It prints one line per event and runs until killed.
using System;
using System.Globalization;
using System.Threading;

static class Program
{
    static readonly object logGate = new object();

    public static string Setting(string name, string fallback)
    {
        string v = Environment.GetEnvironmentVariable(name);
        return string.IsNullOrEmpty(v) ? fallback : v;
    }

    public static void Log(string line)
    {
        lock (logGate) Console.WriteLine(DateTime.Now.ToString("HH:mm:ss.fff") + " " + line);
    }

    static void Main()
    {
        int apiPort = int.Parse(Setting("GAME_API_PORT", "30080"));
        int tcpPort = int.Parse(Setting("GAME_TCP_PORT", "30001"));
        double wait = double.Parse(Setting("GAME_QUEUE_WAIT", "3"), CultureInfo.InvariantCulture);
        var api = new Api(Setting("GAME_VERSION", "1.0.0"), Setting("GAME_REDIRECT_URL", "http://127.0.0.1/download"),
            Environment.GetEnvironmentVariable("GAME_SERVER_DATE"));
        api.Start(apiPort);
        Log("http api on http://127.0.0.1:" + apiPort + "/api/");
        new Thread(api.Run) { IsBackground = true }.Start();
        new Lobby(tcpPort, wait).Run();
    }
}
