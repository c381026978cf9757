/// <summary>
/// A mission's length. Sent to the server by name; the value drives the loot odds
/// (GardenMissionLooter), so the longer missions come last.
/// </summary>
public enum GardenMissionType
{
    H2 = 0,
    H6 = 1,
    H12 = 2,
    H24 = 3
}
