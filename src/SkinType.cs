/// <summary>
/// Stored as its number in the local save (PbPet.Skin.type). The server gets each type in its own
/// field: HEAD as Hat, FACE as Mask, ACCESSORY as Accessory.
/// </summary>
public enum SkinType
{
    HEAD = 0,
    FACE = 1,
    ACCESSORY = 2
}
