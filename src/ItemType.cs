/// <summary>
/// Item data reads and writes it by name (StringEnumConverter on ItemInfo.ItemType).
/// </summary>
public enum ItemType
{
    None,
    Food,
    Treatment,
    Skin,
    Decoration,
    Background,
    KamasPack,
    GemsPack,
    TokenPack,
    Incubator
}
