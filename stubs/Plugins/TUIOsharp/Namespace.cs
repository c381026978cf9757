// Stand-in for TUIOsharp (TUIO touch protocol client): src/ only names the namespace (TUIOsharp) in a using line and calls nothing from it, so the stand-in only declares the namespace. Not the real library (see README.md).
namespace TUIOsharp
{
    internal static class StandIn
    {
    }
}
