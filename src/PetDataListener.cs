/// <summary>
/// Told by GameHandler which PetDataController holds the current pet: at once when it registers
/// while a pet is set, then on every SetPetData until it unregisters.
/// </summary>
public interface PetDataListener
{
    void PlugToData(PetDataController dataController);
}
