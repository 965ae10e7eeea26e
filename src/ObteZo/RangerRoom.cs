using System.Collections;
using System.Collections.Generic;

namespace ObteZo
{
    /// <summary>The current room: its players and the properties every member shares.</summary>
    public class RangerRoom
    {
        /// <summary>Room property: the mode a custom or team-up room plays (a boxed ModeCategory).</summary>
        public const string ROOM_CUSTOM_MODE = "ROOM_CUSTOM_MODE";

        /// <summary>The server's room id; 0 for the local room of offline play.</summary>
        public int ID;
        public List<RangerPlayer> playerList = new List<RangerPlayer>();
        public Hashtable CustomProperties = new Hashtable();

        public int PlayerCount
        {
            get { return playerList == null ? 0 : playerList.Count; }
        }

        /// <summary>Merges the properties (a null value removes the key) and, when online, sends them to the other members and raises OnPropertiesChange here as well.</summary>
        public void SetCustomProperties(Hashtable props, Hashtable expected = null, bool webForward = false)
        {
            if (props == null)
            {
                return;
            }
            CustomProperties.Merge(props);
            CustomProperties.StripKeysWithNullValues();
            if (ObteZowork.room == this && ObteZowork.InRoomOnline)
            {
                NetWorkSend.Instance.SendOpCustomProperties(PropertiesChangedTarget.Room, props);
                NetWorkSend.Instance.SendMessage(RangerMesageEvent.OnPropertiesChange.ToString(), PropertiesChangedTarget.Room);
            }
        }

        public ModeCategory GetCustomModeCategory()
        {
            object mode = CustomProperties[ROOM_CUSTOM_MODE];
            return mode is ModeCategory ? (ModeCategory)mode : ModeCategory.None;
        }
    }
}
