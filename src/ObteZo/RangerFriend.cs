namespace ObteZo
{
    /// <summary>A friend in ObteZowork.FriendList: ID is the friend's device id, FriendStaus the state the server last answered.</summary>
    public class RangerFriend
    {
        public string ID;
        public string Name;
        public string OpenId;
        public string HeadImgUrl;
        public FriendStaus FriendStaus;
    }
}
