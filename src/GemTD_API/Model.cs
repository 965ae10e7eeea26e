// A leaderboard row of the game's HTTP API, and the namespaces the src files import without using
// any type of them.
namespace GemTD_API.DataAccess.Model
{
    public class UserT
    {
        public int Rank { get; set; }
        public string DeviceID { get; set; }
        public string Name { get; set; }
        public string ImageName { get; set; }
        public int Level { get; set; }
        public int Gold { get; set; }
        public int Damage { get; set; }
        public int ChickenCount { get; set; }
    }
}

namespace GemTD_API { }
namespace GemTD_API.Communication.Request { }
namespace GemTD_API.DataAccess.Model.Query { }
namespace GemTD_API.Clients { }
namespace GemTD_API.Clients.Models { }
namespace GemTD_API.Data { }
