using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace ObteZo
{
    /// <summary>A player of the current room, as the server lists it in JoinRoom.</summary>
    public class RangerPlayer
    {
        /// <summary>Player property: the player's rank (int), averaged by a team queue-up.</summary>
        public const string PLAYER_RANK = "PLAYER_RANK";
        /// <summary>Player property: URL of the player's head image (string).</summary>
        public const string PLAYER_CUSTOM_HEAD_IMAGE = "PLAYER_CUSTOM_HEAD_IMAGE";

        /// <summary>The player's user id (device id).</summary>
        public string ID;
        public string NickName;
        public Camp Camp;
        /// <summary>The views this player owns: its own spawns, and scene objects it spawned or took over as master.</summary>
        public List<RangerView> views = new List<RangerView>();
        /// <summary>The player's tank (its last ObteZowork.Instantiate).</summary>
        public GameObject playerObject;
        public Hashtable CustomProperties = new Hashtable();

        /// <summary>Reads one player record of a JoinRoom answer: str ID, str NickName, i16 Camp.</summary>
        public void Read(BinaryReader br)
        {
            ID = br.ReadUnicodeString();
            NickName = br.ReadUnicodeString();
            Camp = (Camp)br.ReadInt16();
        }

        public int GetRank()
        {
            object rank = CustomProperties[PLAYER_RANK];
            return rank is int ? (int)rank : 0;
        }

        /// <summary>Publishes the local player's rank from the save.</summary>
        public void SetRank()
        {
            UserData user = GlobalManager.getUserData();
            if (user == null)
            {
                return;
            }
            Hashtable properties = new Hashtable();
            properties.Add(PLAYER_RANK, user.Rank);
            SetCustomProperties(properties);
        }

        /// <summary>Publishes the local player's head image URL (ObteZowork.headImageUrl), when one is known.</summary>
        public void SetHeadImage()
        {
            if (string.IsNullOrEmpty(ObteZowork.headImageUrl))
            {
                return;
            }
            Hashtable properties = new Hashtable();
            properties.Add(PLAYER_CUSTOM_HEAD_IMAGE, ObteZowork.headImageUrl);
            SetCustomProperties(properties);
        }

        public string GetHeadUrl()
        {
            return CustomProperties[PLAYER_CUSTOM_HEAD_IMAGE] as string;
        }

        /// <summary>
        /// Merges the properties (a null value removes the key); the local player's own changes also go to
        /// the other room members when online, and raise OnPlayerPropertiesChange here as well.
        /// </summary>
        public void SetCustomProperties(Hashtable props, Hashtable expected = null, bool webForward = false)
        {
            if (props == null)
            {
                return;
            }
            CustomProperties.Merge(props);
            CustomProperties.StripKeysWithNullValues();
            if (ID == ObteZowork.userID && ObteZowork.InRoomOnline)
            {
                NetWorkSend.Instance.SendOpCustomProperties(PropertiesChangedTarget.Player, props);
                NetWorkSend.Instance.SendMessage(RangerMesageEvent.OnPlayerPropertiesChange.ToString(), ID);
            }
        }
    }
}
