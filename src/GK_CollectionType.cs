/// <summary>
/// Two collection values; GLOBAL is 1 and FRIENDS is 0, the default.
/// </summary>
public enum GK_CollectionType
{
    GLOBAL = 1,
    FRIENDS = 0
}
