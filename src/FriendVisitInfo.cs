/*
 * Holds a visit's pet ids and creep count, with a cap of 10.
 */
using System.Collections.Generic;

public class FriendVisitInfo
{
    public const int MaxCreeps = 10;
    public List<string> PetUids;
    public int Creeps;
}
