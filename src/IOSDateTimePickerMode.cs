/// <summary>
/// Picker modes numbered 1 to 4; no member equals the default zero.
/// </summary>
public enum IOSDateTimePickerMode
{
    Time = 1,
    Date = 2,
    DateAndTime = 3,
    CountdownTimer = 4
}
