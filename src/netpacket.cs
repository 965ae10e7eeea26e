/*
 * Builds outgoing packets in one static 64 KiB buffer, so only one packet can be under
 * construction at a time. Create claims the packet and writes a zero size field and the message
 * id. Push methods append little-endian values, Finish writes the real size and returns the total
 * bytes written from buffer start, and Release frees the packet for the next Create.
 */
using System.IO;
using System.Text;
using ObteZo;
using UnityEngine;

public class NetPacket
{
    public const int NetPacketHeaderSize = 2;
    private NetPacket() {
    }

    private static NetPacket mSharedPacket = new NetPacket();
    /// <summary>
    /// True from Create until Release; the Push and Seek methods refuse to write while it is false.
    /// </summary>
    private static bool      mReferenced = false;
    private static byte[]    mSharedBuffer = new byte[65536];
    private static MemoryStream mSharedStream = null;
    private static BinaryWriter mSharedWriter = null;
    bool mUdp = false;
    int mHeaderOffset = 0;

    public bool udp {
        get {
            return mUdp;
        }
    }

    public byte[] buffer {
        get {
            return mSharedBuffer;
        }
    }

    public int offset {
        get {
            return mHeaderOffset;
        }
    }

    public static NetPacket Create(UserMessage msg, bool udp = false) {
        // acquire the shared packet
        if (mReferenced) {
            // This only logs; execution continues and the shared packet in use is reset.
            Debug.LogError("cannot create netpacket while another packet is in use");
        }
        mReferenced = true;

        // The stream and writer are created on the first Create and reused for every later packet.
        if (mSharedStream == null) {
            mSharedStream = new MemoryStream(mSharedBuffer);
            mSharedWriter = new BinaryWriter(mSharedStream);
        }
        mSharedWriter.Seek(0, SeekOrigin.Begin);
        mSharedPacket.mUdp = udp;

        // UDP packets start with four zero bytes; mHeaderOffset points Finish at the size field
        // that follows them.
        if (udp) {
            mSharedWriter.Write(0);
            mSharedPacket.mHeaderOffset = 4;
        } else {
            mSharedPacket.mHeaderOffset = 0;
        }

        // The zero is a placeholder that Finish overwrites; the message id is written as ushort
        // right after it.
        mSharedWriter.Write((ushort)0);
        mSharedWriter.Write((ushort)msg);
      
        return mSharedPacket;
    }

    /// <summary>
    /// The offset counts from the buffer start, including the UDP prefix.
    /// </summary>
    public void Seek(int offset) {
        if (!mReferenced) {
            Debug.LogError("cannot seek when no packet is referenced");
            return;
        }
        mSharedWriter.Seek(offset, SeekOrigin.Begin);
    }

    public void Push(bool v) {
        if (!mReferenced) {
            Debug.LogError("cannot push when no packet is referenced");
            return;
        }
        mSharedWriter.Write(v);
    }

    public void Push(ushort v) {
        if (!mReferenced) {
            Debug.LogError("cannot push when no packet is referenced");
            return;
        }
        mSharedWriter.Write(v);
    }

    public void Push(byte v) {
        if (!mReferenced) {
            Debug.LogError("cannot push when no packet is referenced");
            return;
        }
        mSharedWriter.Write(v);
    }

    public void Push(short v) {
        if (!mReferenced) {
            Debug.LogError("cannot push when no packet is referenced");
            return;
        }
        mSharedWriter.Write(v);
    }

    public void Push(uint v) {
        if (!mReferenced) {
            Debug.LogError("cannot push when no packet is referenced");
            return;
        }
        mSharedWriter.Write(v);
    }

    public void Push(int v) {
        if (!mReferenced) {
            Debug.LogError("cannot push when no packet is referenced");
            return;
        }
        mSharedWriter.Write(v);
    }

    public void Push(ulong v) {
        if (!mReferenced) {
            Debug.LogError("cannot push when no packet is referenced");
            return;
        }
        mSharedWriter.Write(v);
    }

    public void Push(long v) {
        if (!mReferenced) {
            Debug.LogError("cannot push when no packet is referenced");
            return;
        }
        mSharedWriter.Write(v);
    }

    public void Push(float v) {
        if (!mReferenced) {
            Debug.LogError("cannot push when no packet is referenced");
            return;
        }
        mSharedWriter.Write(v);
    }

    public void Push(string v) {
        if (!mReferenced) {
            Debug.LogError("cannot push when no packet is referenced");
            return;
        }
        // UTF-16 with a ushort byte-count prefix, the layout that NetUtility.ReadString and
        // ReadUnicodeString read back. For example, "Hi" becomes 04 00 48 00 69 00.
        byte[] bytes = Encoding.Unicode.GetBytes(v); 
        mSharedWriter.Write((ushort)bytes.Length);
        mSharedWriter.Write(bytes, 0, bytes.Length);
    }

    public void Push(string v, Encoding encoding) {
        if (!mReferenced) {
            Debug.LogError("cannot push when no packet is referenced");
            return;
        }
        byte[] bytes = encoding.GetBytes(v); 
        mSharedWriter.Write((ushort)bytes.Length);
        mSharedWriter.Write(bytes, 0, bytes.Length);
    }

    public void Push(byte[] bytes) {
        if (!mReferenced) {
            Debug.LogError("cannot push when no packet is referenced");
            return;
        }
        // Raw bytes with no length prefix; the reader must know the count.
        mSharedWriter.Write(bytes);
    }

    /// <summary>
    /// The size excludes the UDP prefix but includes the size field itself. For example, a TCP
    /// packet with id and one int ends at 8 and writes 8 at offset 0. As UDP it ends at 12, writes
    /// 8 at offset 4 and returns 12.
    /// </summary>
    public long Finish() {
        // write the packet size
        long packetSize = mSharedWriter.Seek(0, SeekOrigin.Current);
        mSharedWriter.Seek(mHeaderOffset, SeekOrigin.Begin);
        mSharedWriter.Write((ushort)(packetSize - mHeaderOffset));
        return packetSize;
    }

    /// <summary>
    /// Must follow each Create after the packet is sent, or the next Create logs an error; the
    /// buffer contents are left as they are.
    /// </summary>
    public void Release() {
        if (mReferenced) {
            mReferenced = false;
        }
    }
}
