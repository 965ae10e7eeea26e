// Stand-in for the namespaces of outside libraries and plug-ins that the scripts import but take nothing from
// (Unity's AI, Analytics, Networking and SocialPlatforms, the Tanks sample, the sound manager and share plug-ins).
// A namespace only exists with a type in it, so each holds one internal marker.
namespace UnityEngine.AI { internal static class Marker { } }
namespace UnityEngine.Analytics { internal static class Marker { } }
namespace UnityEngine.Networking { internal static class Marker { } }
namespace UnityEngine.SocialPlatforms { internal static class Marker { } }
namespace Tanks.Data { internal static class Marker { } }
namespace Tanks.Effects { internal static class Marker { } }
namespace Tanks.Tanks { internal static class Marker { } }
namespace Assets.SoundManager { internal static class Marker { } }
namespace Productinfo { internal static class Marker { } }
namespace RangerCommon { internal static class Marker { } }
namespace board.common { internal static class Marker { } }
namespace BelvoTix.Event { internal static class Marker { } }
