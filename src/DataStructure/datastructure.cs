/*
 * Parses platoon member records from a binary network stream, using the fixed name width in
 * Defines and string helpers from GameUtility and NetUtility.
 */
using UnityEngine;
using System.IO;
using System.Text;

namespace DataStructure {
    public class PlatoonMember {
        public int mAccountID;
        public string mName;
        public long mJoinTime;
		
        public PlatoonMember() {
        }
		
        /// <summary>
        /// Reads, in order: a 32-bit account id, a fixed 34-byte UTF-16 name (16*2+2) cut at the
        /// first NUL, and a 64-bit join time. It then reads a BinaryReader-prefixed string and a
        /// ushort-prefixed UTF-16 string, neither of which is stored.
        /// </summary>
        public void Read(BinaryReader br) {
            mAccountID = br.ReadInt32();
            mName = Encoding.Unicode.GetString(br.ReadBytes(Defines.MaxLengthName * 2 + 2));
            mName = GameUtility.TrimString(mName);
            mJoinTime = br.ReadInt64();
            br.ReadString();

            NetUtility.ReadString(br, Encoding.Unicode);
        }
    }

    public class GamePlayer {
        int mPlatoonID;
        int mAccountID;
        short mPlatoonSize;
        string mName;
        short Rank;
        short mTeam;

        public GamePlayer() {
        }

        public void Read(BinaryReader br) {
        }
    }
}
