/*
 * Builds the four breeds at runtime on the first read of Instance and finds them by number.
 * GetDrarovioType reads the array at the given id, so each breed must sit at the position equal to
 * its NetworkDrarovioType value.
 */
using UnityEngine;

/// <summary>
/// The breeds, indexed by their id (NetworkDrarovioType).
/// </summary>
public class PetTypeManager
{
    private static PetTypeManager _instance;

    public static PetTypeManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new PetTypeManager();
            }

            return _instance;
        }
    }

    private readonly PetType[] _types;

    private PetTypeManager()
    {
        // An id outside 0 to 3 throws IndexOutOfRangeException.
        _types = new[]
        {
            Create(NetworkDrarovioType.TOFU, "tofu"),
            Create(NetworkDrarovioType.CHACHA, "chacha"),
            Create(NetworkDrarovioType.BOON, "boune"),
            Create(NetworkDrarovioType.DRAGON, "dragon")
        };
    }

    private static PetType Create(NetworkDrarovioType networkType, string animName)
    {
        PetType petType = ScriptableObject.CreateInstance<PetType>();
        petType.name = networkType.ToString();
        petType.NetworkDrarovioType = networkType;
        petType.AnimName = animName;
        // The enum name is also the breed's translation key.
        petType.Name = networkType.ToString();
        return petType;
    }

    public PetType GetDrarovioType(int id)
    {
        return _types[id];
    }

    public PetType GetDrarovioType(NetworkDrarovioType networkType)
    {
        return GetDrarovioType((int) networkType);
    }
}
