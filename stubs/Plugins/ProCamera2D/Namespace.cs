// Stand-in for ProCamera2D: src/ only names the namespace (Com.LuisPedroFonseca.ProCamera2D) in a using line and calls nothing from it, so the stand-in only declares the namespace. Not the real library (see README.md).
namespace Com.LuisPedroFonseca.ProCamera2D
{
    internal static class StandIn
    {
    }
}
