/// <summary>
/// State ids the server sets on a pet, kept in the same States list as PetState's ids.
/// </summary>
public static class PetServerState
{
    public const int Dead = 11;
}
