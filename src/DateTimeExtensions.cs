using System;

public static class DateTimeExtensions
{
    /// <summary>
    /// The latest date on that day of the week, today included; the time of day is kept.
    /// </summary>
    public static DateTime Previous(this DateTime date, DayOfWeek day)
    {
        int days = ((int) date.DayOfWeek - (int) day + 7) % 7;
        return date.AddDays(-days);
    }

    /// <summary>
    /// The first date after this one on that day of the week (one week on when it is already that
    /// day); the time of day is kept.
    /// </summary>
    public static DateTime Next(this DateTime date, DayOfWeek day)
    {
        int days = ((int) day - (int) date.DayOfWeek + 7) % 7;
        return date.AddDays(days == 0 ? 7 : days);
    }
}
