// Stand-in for I2 Localization: src/ only names the namespace (I2.Loc) in a using line and calls nothing from it, so the stand-in only declares the namespace. Not the real library (see README.md).
namespace I2.Loc
{
    internal static class StandIn
    {
    }
}
