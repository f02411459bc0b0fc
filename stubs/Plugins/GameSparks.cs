// Stand-in for the GameSparks SDK namespaces that src/TestAnimation.cs and src/TopPlayerProfile.cs
// import without using any of their types. A namespace exists only with a type in it, so each
// holds one empty class.
namespace GameSparks.Core
{
    internal static class GS { }
}

namespace GameSparks.Api.Requests
{
    internal static class Requests { }
}

namespace GameSparks.Api.Responses
{
    internal static class Responses { }
}
