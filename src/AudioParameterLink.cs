/// <summary>
/// The sound parameters AudioManager tracks; each is named by an AudioParameterDefinition.
/// </summary>
public enum AudioParameterLink
{
    Background
}
