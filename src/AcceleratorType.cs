/// <summary>
/// Two accelerator kinds; DIRTY is 0, the default, and WEIGHTNESS is 1.
/// </summary>
public enum AcceleratorType
{
    DIRTY,
    WEIGHTNESS
}
