/*
 * Checks network framing end to end. NetPacket writes a JoinRoom frame, Receive feeds it to a
 * NetBuffer as a socket read would, and Extract must return a reader only once a whole frame is
 * present. The frame holds a ushort total size, the ushort message id, a Unicode string, an int
 * and an ASCII string, read back in that order. A last test checks the string readers against
 * hand-written bytes and the object serializer's round trip.
 */
using System;
using System.IO;
using System.Text;
using ObteZo;
using Xunit;

public class FramingTests
{
    private static byte[] Frame(string name, int value)
    {
        NetPacket packet = NetPacket.Create(UserMessage.JoinRoom);
        packet.Push(name);
        packet.Push(value);
        packet.Push("127.0.0.1", Encoding.ASCII);
        // Finish returns the frame's total size, and only that many bytes of packet.buffer are
        // copied out before Release.
        int size = (int)packet.Finish();
        byte[] bytes = new byte[size];
        Buffer.BlockCopy(packet.buffer, 0, bytes, 0, size);
        packet.Release();
        return bytes;
    }

    private static void Receive(NetBuffer buffer, byte[] frame, int from, int count)
    {
        // Copies the slice into a 4096-byte array and pushes only count bytes of it, as a socket
        // read fills part of its buffer.
        byte[] socketBuffer = new byte[4096];
        Buffer.BlockCopy(frame, from, socketBuffer, 0, count);
        buffer.Push(socketBuffer, count);
    }

    private static void AssertReadsBack(BinaryReader reader, ushort size, byte[] frame)
    {
        Assert.NotNull(reader);
        // The size Extract reports must equal the bytes written, and the frame must begin with
        // that same size.
        Assert.Equal(frame.Length, size);
        Assert.Equal(size, reader.ReadUInt16());
        Assert.Equal(UserMessage.JoinRoom, (UserMessage)reader.ReadUInt16());
        Assert.Equal("坦克 Bob", reader.ReadUnicodeString());
        Assert.Equal(30001, reader.ReadInt32());
        Assert.Equal("127.0.0.1", reader.ReadASCIIString());
    }

    [Fact]
    public void FrameWrittenByNetPacketIsReadBackWhole()
    {
        byte[] frame = Frame("坦克 Bob", 30001);
        NetBuffer buffer = new NetBuffer(true);
        Receive(buffer, frame, 0, frame.Length);
        AssertReadsBack(buffer.Extract(out ushort size), size, frame);
        Assert.Null(buffer.Extract(out _));
    }

    [Fact]
    public void FrameSplitOverTwoReceivesWaitsForItsSecondHalf()
    {
        byte[] frame = Frame("坦克 Bob", 30001);
        NetBuffer buffer = new NetBuffer(true);
        // Five bytes cover the 4-byte header and one byte of the name, so Extract returns null
        // until the rest arrives.
        Receive(buffer, frame, 0, 5);
        Assert.Null(buffer.Extract(out _));
        Receive(buffer, frame, 5, frame.Length - 5);
        AssertReadsBack(buffer.Extract(out ushort size), size, frame);

        // Also when the second half arrives as the 64K buffer wraps to its start.
        for (int at = frame.Length; at + frame.Length < 65536; at += frame.Length)
        {
            // Whole frames fill the buffer until one more would reach past the 64K end, so the
            // split frame below straddles the wrap.
            Receive(buffer, frame, 0, frame.Length);
            Assert.NotNull(buffer.Extract(out _));
        }
        Receive(buffer, frame, 0, 5);
        Receive(buffer, frame, 5, frame.Length - 5);
        AssertReadsBack(buffer.Extract(out size), size, frame);
    }

    [Fact]
    public void StringReadersReadWhatTheWritersWrote()
    {
        MemoryStream stream = new MemoryStream();
        BinaryWriter writer = new BinaryWriter(stream);
        byte[] name = Encoding.Unicode.GetBytes("Ranger");
        writer.Write((ushort)name.Length); writer.Write(name);
        // The name is zero-padded to (MaxLengthName + 1) two-byte units, the fixed-width field
        // that ReadUnicodeLengthString reads.
        byte[] fixedName = new byte[(Defines.MaxLengthName + 1) * 2];
        Buffer.BlockCopy(name, 0, fixedName, 0, name.Length);
        writer.Write(fixedName);
        stream.Position = 0;
        BinaryReader reader = new BinaryReader(stream);
        // ReadString takes the ushort byte count and then the UTF-16 bytes. The fixed-width read
        // must stop at the padding.
        Assert.Equal("Ranger", NetUtility.ReadString(reader));
        Assert.Equal("Ranger", reader.ReadUnicodeLengthString(Defines.MaxLengthName));

        object[] args = { "ShowExpressionRPC", 3, 1.5f };
        object[] back = (object[])GameUtility.BytesToObject(GameUtility.ObjectToBytes(args));
        // Assert.Equal compares the arrays element by element, so the string, int and float must
        // all survive the serializer round trip.
        Assert.Equal(args, back);
    }
}
