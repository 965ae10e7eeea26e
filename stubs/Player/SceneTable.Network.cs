// The host's scene table: the network layer's prefabs. The "NetManager" object itself (NetWorkSend, NetWorkReceive and
// GlobalRPCCallBack, which the global RPCs reach through it; kept across scenes by NetWorkSend) is a root of the first
// scene, Splash.
using BelvoTix;
using ObteZo;

public static partial class SceneTable
{
    static partial void Network()
    {
        // The scene object the Royale master spawns for every client.
        Prefab("ObteZoManager", null, typeof(RangerView));
    }
}
