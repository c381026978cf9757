/// <summary>
/// The state ids PetAnimation checks; same values as PetState.
/// </summary>
public static class PetStateEnum
{
    public const int FROZEN = PetState.FROZEN;
}
