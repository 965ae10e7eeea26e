/*
 * TCP client that connects with a timeout and polls the socket without blocking on each Update.
 * Received bytes go through a NetBuffer that splits them into frames. Subclasses override
 * OnReceive (called once per complete frame, reader at the size field), OnDisconnect and OnUpdate.
 * Connect, receive and send failures log and close the socket; receive and send failures also call
 * OnDisconnect.
 */
using System;
using System.Threading;
using System.IO;
using System.Net;
using System.Net.Sockets;
using ObteZo;
using UnityEngine;

public class NetPeer {
    protected Socket mSocket;
    /// <summary>
    /// Caps one Receive, so each Update takes at most 16400 bytes.
    /// </summary>
    protected byte[] mTempBuffer = new byte[16400];
    /// <summary>
    /// Fragmentation is allowed because one TCP read can hold part of a frame or several frames.
    /// </summary>
    protected NetBuffer mBuffer = new NetBuffer(true);
    public static ManualResetEvent timeOutObject = new ManualResetEvent(false);
    /// <summary>
    /// Keepalive idle time and probe interval in milliseconds, passed to NetUtility.SetKeepAlive.
    /// </summary>
    public static ulong SocketKeepAliveTime = 8000;
    public static ulong SocketKeepAliveInterval = 3000;
    /// <summary>
    /// Linger in seconds; connect timeout in milliseconds for WaitOne.
    /// </summary>
    public static int SocketLingerTime = 3;
    public static int SocketTimeOut = 6000;

    public NetPeer() {
    }

    public Socket GetSocket() {
        return mSocket;
    }

    public bool Connect(string address, int port) {
        try {
            IPEndPoint endpoint = null;
            IPAddress ip;
            // A literal IP is used as is; otherwise the first address from DNS is used.
            if (IPAddress.TryParse(address, out ip)) {
                endpoint = new IPEndPoint(ip, port);
            } else {
                IPHostEntry entry = Dns.GetHostEntry(address);
                endpoint = new IPEndPoint(entry.AddressList[0], port);
            }

            mSocket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            IAsyncResult Ar = mSocket.BeginConnect(endpoint, null, null);
            // Limits the wait to SocketTimeOut ms. On timeout, the socket is closed and the check
            // below calls Close, which sets mSocket to null.
            bool success = Ar.AsyncWaitHandle.WaitOne(SocketTimeOut, false);
            if (success) {
                mSocket.EndConnect(Ar);
            } else {
                mSocket.Close();
            }

            if (mSocket == null || !mSocket.Connected) {
                Close();
            } else {
                // Nagle is turned off so small packets go out at once, and linger lets Close wait
                // up to SocketLingerTime seconds to send queued data.
                NetUtility.SetKeepAlive(mSocket, SocketKeepAliveTime, SocketKeepAliveInterval);
                mSocket.NoDelay = true;
                LingerOption option = new LingerOption(true, SocketLingerTime);
                mSocket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.Linger, option);
            }
        } catch (Exception e) {
            Debug.LogWarning(e);
            if(e is SocketException) {
                SocketException exception = e as SocketException;
                Debug.LogWarning(string.Format("ErrorCode: {0}, NativeErrorCode: {1}, SocketErrorCode: {2}.",
                                               exception.ErrorCode, exception.NativeErrorCode, exception.SocketErrorCode));
            }
            Close();
        }
        return mSocket != null && mSocket.Connected;
    }

    private void CallBackMethod(IAsyncResult asyncresult) {
        try {
            if (mSocket != null) {
                mSocket.EndConnect(asyncresult);
            }
        } catch (Exception e) {
            Debug.LogWarning(e.StackTrace.ToString());
        } finally {
            timeOutObject.Set();
        }
    }

    /// <summary>
    /// Returns false only when there is no socket; it returns true even if the connection closed
    /// during this call.
    /// </summary>
    public bool Update(float deltaTime) {
        if(mSocket == null) {
            return false;
        }
        try {
            // Poll with zero timeout never blocks; a readable socket that then returns 0 bytes
            // means the peer closed the connection.
            if (mSocket.Poll(0, SelectMode.SelectRead)) {
                int recv = mSocket.Receive(mTempBuffer);
                if(recv > 0) {
                    mBuffer.Push(mTempBuffer, recv);
                    // Takes every complete frame now buffered; a partial frame stays for a later
                    // Update.
                    while (true) {
                        ushort size;
                        BinaryReader br = mBuffer.Extract(out size);
                        if (br != null) {
                            OnReceive(br);
                        } else {
                            break;
                        }
                    }
                } else {
                    Close();
                    OnDisconnect();
                }
            }
        } catch (Exception e) {
            Debug.LogError(e);
            if( e is SocketException) {
                SocketException exception = e as SocketException;
                Debug.LogWarning(string.Format("ErrorCode: {0}, NativeErrorCode: {1}, SocketErrorCode: {2}.",
                                               exception.ErrorCode, exception.NativeErrorCode, exception.SocketErrorCode));
            }
            Close();
            OnDisconnect();
        }
        // Runs even when the connection dropped earlier in this call.
        OnUpdate(deltaTime);
        return true;
    }

    public void Send(byte[] data, int offset, int size) {
        if(mSocket == null) {
            return;
        }
        try {
            // waits while the send buffer is full, as a blocking Send would, rather than drop the data
            if (mSocket.Poll(-1, SelectMode.SelectWrite)) {
                mSocket.Send(data, offset, size, SocketFlags.None);
            }
        } catch (Exception e) {
            Debug.LogWarning(e);
            if (e is SocketException) {
                SocketException exception = e as SocketException;
                Debug.LogWarning(string.Format("ErrorCode: {0}, NativeErrorCode: {1}, SocketErrorCode: {2}.", 
                    exception.ErrorCode, exception.NativeErrorCode, exception.SocketErrorCode));
            }
            Close();
            OnDisconnect();
        }
    }

    /// <summary>
    /// Safe to repeat; afterwards Update returns false and Send returns at once.
    /// </summary>
    public void Close() {
        if(mSocket != null) {
            mSocket.Close();
            mSocket = null;
        }
    }

    protected virtual void OnDisconnect() {}
    protected virtual void OnReceive(BinaryReader reader) {}
    protected virtual void OnUpdate(float deltaTime) {}

}
