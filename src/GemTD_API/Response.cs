/*
 * Defines the shapes of API answers: ResponseBase carries the success flag and error text that
 * every answer shares, Response<T> adds a typed Data payload, and PagedResult<T> pairs one page's
 * list with a record count. The other classes are either whole answers that derive from
 * ResponseBase or items that travel inside a Data payload.
 */
using System.Collections.Generic;

// Answers of the game's HTTP API, read by ApiManager with LitJson (public settable properties).
namespace GemTD_API.Communication.Response
{
    public class ResponseBase
    {
        public bool Result { get; set; }
        public string ErrorMsg { get; set; }
    }

    public class Response<T> : ResponseBase
    {
        public T Data { get; set; }
    }

    public class PagedResult<T>
    {
        public int recordCount { get; set; }
        public List<T> list { get; set; }
    }

    public class VersionResponse : ResponseBase
    {
        public string GameVersion { get; set; }
        public string RedirectURL { get; set; }
        /// <summary>
        /// Kept as the server's raw text; nothing here parses it into a date.
        /// </summary>
        public string ServerDate { get; set; }
    }

    public class UserBriefInfo
    {
        public string DeviceID { get; set; }
        public string OpenId { get; set; }
        public string Name { get; set; }
        public string HeadImgUrl { get; set; }
        public int Level { get; set; }
    }

    // Type 1 is a friend request, type 2 a gold gift.
    public class FriendMessageInfo
    {
        public string ID { get; set; }
        public int Type { get; set; }
        public string Name { get; set; }
        public string HeadImgUrl { get; set; }
        public int Level { get; set; }
        public int Gold { get; set; }
    }

    public class GetInvitationInfoResponse : ResponseBase
    {
        public int TotalInvitationCount { get; set; }
        public int TotalCoinCount { get; set; }
        public int UnclaimedCoinCount { get; set; }
    }

    public class CreateInvitationResponse : ResponseBase
    {
        public int InvitationID { get; set; }
    }

    /// <summary>
    /// Declares no fields of its own, so this answer carries only Result and ErrorMsg.
    /// </summary>
    public class ReceiveInvitationCoinResponse : ResponseBase
    {
    }
}
