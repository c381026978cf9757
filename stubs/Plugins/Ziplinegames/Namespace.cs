// Stand-in for Ziplinegames Moonlight: src/ only names the namespace (Ziplinegames.Moonlight) in a using line and calls nothing from it, so the stand-in only declares the namespace. Not the real library (see README.md).
namespace Ziplinegames.Moonlight
{
    internal static class StandIn
    {
    }
}
