/// <summary>
/// Exponential easing: t is the elapsed time, b the start value, c the change and d the duration.
/// </summary>
public static class Expo
{
    /// <summary>
    /// Starts at b and grows as 2^(10 (t/d - 1)), reaching b + c at t = d.
    /// </summary>
    public static double EaseIn(double t, double b, double c, double d)
    {
        return t == 0 ? b : c * System.Math.Pow(2, 10 * (t / d - 1)) + b;
    }
}
