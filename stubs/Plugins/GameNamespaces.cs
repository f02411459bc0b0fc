// Stand-in for the namespaces Fan1000 and Tequila, which src/PlayerNickName.cs, PlayerFBProfile.cs,
// PlayerListGame.cs and RankingManager.cs import without using any of their types. A namespace
// exists only with a type in it, so each holds one empty class.
namespace Fan1000
{
    internal static class Fan1000Namespace { }
}

namespace Tequila
{
    internal static class TequilaNamespace { }
}
