/*
 * Holds an optional account to challenge and an optional versus request to beat; either may be
 * null.
 */
using Com.Pelnerix.Dofuspets.Swagger.Model;
using JetBrains.Annotations;

public class MiniGameVersusInfo {
    [CanBeNull]
    public string RequestedAccount;
    [CanBeNull]
    public VersusRequest RequestToBeat;
}
