// Stand-in for the namespaces Fan1000, Tequila and the GameSparks SDK's GameSparks.Core,
// GameSparks.Api.Requests and GameSparks.Api.Responses, which src/PlayerNickName.cs,
// PlayerFBProfile.cs, PlayerListGame.cs, RankingManager.cs, TestAnimation.cs and
// TopPlayerProfile.cs import without using any of their types. A namespace exists only with a
// type in it, so each holds one empty class.
namespace Fan1000 { internal static class Fan1000Namespace { } }

namespace Tequila { internal static class TequilaNamespace { } }

namespace GameSparks.Core { internal static class CoreNamespace { } }

namespace GameSparks.Api.Requests { internal static class RequestsNamespace { } }

namespace GameSparks.Api.Responses { internal static class ResponsesNamespace { } }
