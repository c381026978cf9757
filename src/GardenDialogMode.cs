/// <summary>
/// The garden screen's tab: the pets on the planet, or their missions.
/// </summary>
public enum GardenDialogMode
{
    Garden,
    Actions
}
