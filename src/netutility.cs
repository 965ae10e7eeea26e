/*
 * Socket and stream helpers: enabling TCP keepalive with custom timing and reading strings
 * prefixed by a ushort byte count.
 */
using System;
using System.Net.Sockets;
using System.Text;
using System.IO;
using UnityEngine;

public class NetUtility {
    /// <summary>
    /// Builds the 12-byte input for the KeepAliveValues IOControl: three little-endian 32-bit words
    /// for the on flag, idle time and interval. Only the low 32 bits of each ulong are used, so
    /// 8000 becomes 40 1F 00 00. The flag is 0 when either value is 0. Exceptions are caught; only
    /// SocketException details are logged.
    /// </summary>
    public static void SetKeepAlive(Socket socket, ulong time, ulong interval) {
        try {
            ulong[] inValues = new ulong[3];
            inValues[0] = (ulong)((time == 0 || interval == 0) ? 0 : 1);
            inValues[1] = time;
            inValues[2] = interval;

            byte[] inOptionValues = new byte[12];
            int i;
            for(i = 0; i < inValues.Length; ++i) {
                inOptionValues[i * 4 + 3] = (byte)((inValues[i] >> 24) & 0xff);
                inOptionValues[i * 4 + 2] = (byte)((inValues[i] >> 16) & 0xff);
                inOptionValues[i * 4 + 1] = (byte)((inValues[i] >> 8) & 0xff);
                inOptionValues[i * 4 + 0] = (byte)((inValues[i] >> 0) & 0xff);
            }
            byte[] outOptionValues = BitConverter.GetBytes(0);
            socket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.KeepAlive, true);
            socket.IOControl(IOControlCode.KeepAliveValues, inOptionValues, outOptionValues);
        } catch (Exception e) {
            if(e is SocketException) {
                SocketException exception = e as SocketException;
                Debug.Log(string.Format("ErrorCode: {0}, NativeErrorCode: {1}, SocketErrorCode: {2}.",
                                        exception.ErrorCode, exception.NativeErrorCode, exception.SocketErrorCode));
            }
        }
    }

    public static string ReadString(BinaryReader br) {
        // length followed by str
        ushort length = br.ReadUInt16();
        return Encoding.Unicode.GetString(br.ReadBytes(length));
    }

    public static string ReadString(BinaryReader br, Encoding encoding) {
        // length followed by str
        ushort length = br.ReadUInt16();
        // Same layout, with the caller's encoding deciding how the bytes become text.
        return encoding.GetString(br.ReadBytes(length));
    }
}
