/// <summary>
/// The network a SocialFriend comes from.
/// </summary>
public enum SocialType
{
    Facebook,
    Google
}
