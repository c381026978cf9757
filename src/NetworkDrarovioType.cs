/// <summary>
/// The breed id sent to the server and saved (PetData.DrarovioTypeId). The order is the row order
/// of UiFriendUtils.PetIconFaces. The mixed-case names are aliases of the same values.
/// </summary>
public enum NetworkDrarovioType
{
    TOFU = 0,
    CHACHA = 1,
    BOON = 2,
    DRAGON = 3,

    Tofu = TOFU,
    Chacha = CHACHA,
    Bone = BOON,
    Dragon = DRAGON
}
