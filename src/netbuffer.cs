/*
 * Reassembles length-prefixed frames from a TCP byte stream inside one fixed 64 KiB array. Push
 * copies incoming bytes after the unread data and moves that data to the front when the tail lacks
 * room. Extract reads the two-byte size at the read position and returns the shared reader placed
 * at a complete frame. mBeginLoc is the read position and mEndLoc the write position. mMedLoc
 * marks the end of the older data while newer bytes sit before mBeginLoc.
 */
using System;
using System.IO;
using ObteZo;
using UnityEngine;

public class NetBuffer {
    const int     bufferSize = 65536; // 64K

    bool          mAllowFragmentation;

    int           mBeginLoc;
    int           mMedLoc;
    int           mEndLoc;

    System.IO.MemoryStream mStream;
    System.IO.BinaryReader mReader;

    byte[]        mBuffer = new byte[bufferSize];

    public NetBuffer(bool allowFragmentation) {
        mAllowFragmentation = allowFragmentation;
        mStream = new System.IO.MemoryStream(mBuffer);
        mReader = new System.IO.BinaryReader(mStream);
    }

    ~NetBuffer() {
        mReader.Close();
        mStream.Close();
    }

    public void Clear() {
        mStream.Seek(0, SeekOrigin.Begin);
        mBeginLoc = mEndLoc = mMedLoc = 0;
    }

    /// <summary>
    /// VerifyAndPush accepts either all remaining bytes or none, so this loop ends after one call.
    /// </summary>
    public void Push(byte[] bytes, int len) {
        int offset = 0, lenRest = len;
        while (true) {
            int res = VerifyAndPush(bytes, offset, lenRest);
            if (res == 0 || res == lenRest) {
                break;
            } else {
                lenRest -= res;
                offset += res;
            }
        }
    }

    public BinaryReader Extract(out ushort size) {
        size = 0;
        // At least the two-byte size header must be buffered.
        if (length < 2) {
            return null;
        }

        if (mBeginLoc >= mMedLoc && mMedLoc != mEndLoc) {
            mBeginLoc = 0;
            mMedLoc = mEndLoc;
        }

        mStream.Seek(mBeginLoc, SeekOrigin.Begin);
        size = mReader.ReadUInt16();

        // The size includes its own two header bytes. When the frame is not fully buffered,
        // nothing is consumed and a later call retries.
        if (size == 0 || (mMedLoc - mBeginLoc) < size) {
            return null;
        }

        // The reader is left at the size field and shares mStream, so the caller must finish
        // reading before the next Push or Extract moves it.
        mStream.Seek(mBeginLoc, SeekOrigin.Begin);
        Pop(size);
        return mReader;
    }

    int VerifyAndPush(byte[] bytes, int offset, int len) {
        // Tests the array's length, not len, so a large receive array always passes this check.
        if (bytes.Length <= offset + 2)
            return 0; // no need to test the size any more for init
        // Little-endian: bytes 0x10 0x01 give 16 + 256 = 272.
        int size = bytes[offset + 1] * 256 + bytes[offset];
        // Without fragmentation, a chunk is accepted only if it is exactly one frame.
        if (size != len && !mAllowFragmentation) // fragmentation not allowed
            return 0;

        int ret = 0;
        if (mEndLoc >= mBeginLoc) {
            if (mEndLoc + len < bufferSize) {
                Buffer.BlockCopy(bytes, offset, mBuffer, mEndLoc, len);
                mEndLoc += len;
                mMedLoc = mEndLoc;
                ret = len;
            } else if (len < mBeginLoc) {
                // the unread bytes move to the start ahead of the new ones, so a frame cut by the wrap stays whole
                int rest = mEndLoc - mBeginLoc;
                Buffer.BlockCopy(mBuffer, mBeginLoc, mBuffer, 0, rest);
                Buffer.BlockCopy(bytes, offset, mBuffer, rest, len);
                mBeginLoc = 0;
                mMedLoc = mEndLoc = rest + len;
                ret = len;
            } else {
                Debug.LogWarning("NetBuffer buffersize too small!");
            }
        } else if (mEndLoc + len < mBeginLoc) {
            Buffer.BlockCopy(bytes, offset, mBuffer, mEndLoc, len);
            mEndLoc += len;
            ret = len;
        } else {
            Debug.LogWarning("NetBuffer buffersize too small!");
        }
        return ret;
    }

    void Pop(int len) {
        mBeginLoc += len;
        if (mBeginLoc >= mMedLoc && mMedLoc != mEndLoc) {
            mBeginLoc = 0;
            mMedLoc = mEndLoc;
        }
    }

    /// <summary>
    /// Unread bytes. With begin 100, med 60000 and end 300, that is 59900 + 300 = 60200.
    /// </summary>
    int length {
        get {
            if (mMedLoc == mEndLoc)
                return mEndLoc - mBeginLoc;
            else
                return mMedLoc - mBeginLoc + mEndLoc;
        }
    }
}
