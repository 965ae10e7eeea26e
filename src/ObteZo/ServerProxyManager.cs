using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Debug = UnityEngine.Debug;

namespace ObteZo
{
    /// <summary>
    /// One TCP connection to the game server (NetWorkSend holds two: lobby and battle). Open connects on
    /// a worker thread, since a connect may block for NetPeer.SocketTimeOut; everything else runs on
    /// the main thread: NetWorkReceive calls UpdateAll once a frame, which raises OnConnect / OnError
    /// when a connect finished, polls the socket and hands each received frame to the handler
    /// subscribed for its message id.
    /// </summary>
    [Serializable]
    public class ServerProxyManager
    {
        private const int CLOSED = 0, CONNECTING = 1, SUCCEEDED = 2, FAILED = 3, OPEN = 4;

        /// <summary>Every proxy that was initialized, for UpdateAll.</summary>
        private static readonly List<ServerProxyManager> proxies = new List<ServerProxyManager>();

        public Action OnConnect;
        public Action OnDisconnect;
        public Action OnError;

        /// <summary>Round trip time in ms, measured by the TCP connect (the protocol has no ping message).</summary>
        [NonSerialized]
        public int rtt;

        [NonSerialized] private string ip;
        [NonSerialized] private int port;
        [NonSerialized] private Peer peer;
        [NonSerialized] private Dictionary<ushort, Action<BinaryReader>> handlers;
        [NonSerialized] private readonly object gate = new object();
        [NonSerialized] private int state;
        /// <summary>Counts connect attempts, so that a connect finishing after Close or a newer Open is dropped.</summary>
        [NonSerialized] private int attempt;
        [NonSerialized] private int connectTime;

        public bool Connected
        {
            get
            {
                Peer p = peer;
                return state == OPEN && p != null && p.GetSocket() != null && p.GetSocket().Connected;
            }
        }

        public void Initialize(string ip, int port)
        {
            this.ip = ip;
            this.port = port;
            lock (proxies)
            {
                if (!proxies.Contains(this))
                {
                    proxies.Add(this);
                }
            }
        }

        /// <summary>Starts connecting to the initialized address; OnConnect or OnError follows on a later frame.</summary>
        public void Open()
        {
            Peer p;
            string host = ip;
            int hostPort = port;
            int id;
            lock (gate)
            {
                if (state == CONNECTING || state == SUCCEEDED || Connected)
                {
                    return;
                }
                if (peer != null)
                {
                    peer.Close();
                }
                p = peer = new Peer(this);
                state = CONNECTING;
                id = ++attempt;
            }
            Thread thread = new Thread(() =>
            {
                Stopwatch watch = Stopwatch.StartNew();
                bool ok = p.Connect(host, hostPort);
                lock (gate)
                {
                    if (id != attempt)
                    {
                        p.Close();
                        return;
                    }
                    connectTime = (int)watch.ElapsedMilliseconds;
                    state = ok ? SUCCEEDED : FAILED;
                }
            });
            thread.IsBackground = true;
            thread.Start();
        }

        /// <summary>Closes the connection; OnDisconnect is raised only when notify is set.</summary>
        public void Close(bool notify)
        {
            lock (gate)
            {
                attempt++;
                state = CLOSED;
                if (peer != null)
                {
                    peer.Close();
                }
            }
            if (notify && OnDisconnect != null)
            {
                OnDisconnect();
            }
        }

        /// <summary>Sets the handler of one message id; it reads the frame's payload.</summary>
        public void Subscribe(UserMessage msg, Action<BinaryReader> handler)
        {
            if (handlers == null)
            {
                handlers = new Dictionary<ushort, Action<BinaryReader>>();
            }
            handlers[(ushort)msg] = handler;
        }

        /// <summary>Finishes the shared packet and sends it (dropped when not connected); the packet is released either way.</summary>
        public void Send(NetPacket np)
        {
            try
            {
                int size = (int)np.Finish();
                if (Connected)
                {
                    peer.Send(np.buffer, np.offset, size - np.offset);
                }
                else
                {
                    Debug.LogWarning("Not connected to " + ip + ":" + port + ", message dropped");
                }
            }
            finally
            {
                np.Release();
            }
        }

        /// <summary>
        /// The protocol has no UDP channel (no socket, port or handshake is defined), so battle traffic
        /// stays on this TCP connection and there is nothing to switch on.
        /// </summary>
        public void ActivateUdp()
        {
        }

        /// <summary>Runs one frame of every proxy (called by NetWorkReceive on the main thread).</summary>
        public static void UpdateAll(float deltaTime)
        {
            ServerProxyManager[] list;
            lock (proxies)
            {
                list = proxies.ToArray();
            }
            foreach (ServerProxyManager proxy in list)
            {
                proxy.Update(deltaTime);
            }
        }

        /// <summary>Closes every connection (the NetManager is going away).</summary>
        public static void CloseAll()
        {
            ServerProxyManager[] list;
            lock (proxies)
            {
                list = proxies.ToArray();
                proxies.Clear();
            }
            foreach (ServerProxyManager proxy in list)
            {
                proxy.Close(false);
            }
        }

        private void Update(float deltaTime)
        {
            int finished;
            lock (gate)
            {
                finished = state;
                if (state == SUCCEEDED)
                {
                    state = OPEN;
                    rtt = connectTime;
                }
                else if (state == FAILED)
                {
                    state = CLOSED;
                }
            }
            if (finished == SUCCEEDED)
            {
                Debug.Log("Connected to " + ip + ":" + port);
                if (OnConnect != null)
                {
                    OnConnect();
                }
            }
            else if (finished == FAILED)
            {
                Debug.LogWarning("Cannot connect to " + ip + ":" + port);
                if (OnError != null)
                {
                    OnError();
                }
            }
            Peer p = peer;
            if (state == OPEN && p != null)
            {
                p.Update(deltaTime);
            }
        }

        /// <summary>Reads a frame's header (u16 length, u16 message id) and runs the message's handler on the payload.</summary>
        private void Dispatch(BinaryReader br)
        {
            br.ReadUInt16();
            ushort msg = br.ReadUInt16();
            Action<BinaryReader> handler;
            if (handlers == null || !handlers.TryGetValue(msg, out handler))
            {
                Debug.LogWarning("No handler for message " + (UserMessage)msg);
                return;
            }
            try
            {
                handler(br);
            }
            catch (Exception e)
            {
                // A failing handler must not take the connection down (NetPeer closes it on any exception).
                Debug.LogError("Handling message " + (UserMessage)msg + " failed: " + e);
            }
        }

        private void Dropped(Peer p)
        {
            lock (gate)
            {
                if (p != peer || state != OPEN)
                {
                    return;
                }
                attempt++;
                state = CLOSED;
            }
            Debug.LogWarning("Disconnected from " + ip + ":" + port);
            if (OnDisconnect != null)
            {
                OnDisconnect();
            }
        }

        /// <summary>The socket, its receive buffer and framing (NetPeer), reporting to the proxy.</summary>
        private class Peer : NetPeer
        {
            private readonly ServerProxyManager owner;

            public Peer(ServerProxyManager owner)
            {
                this.owner = owner;
            }

            protected override void OnReceive(BinaryReader reader)
            {
                owner.Dispatch(reader);
            }

            protected override void OnDisconnect()
            {
                owner.Dropped(this);
            }
        }
    }
}
