/// <summary>
/// Back easing: t is the elapsed time, b the start value, c the change and d the duration.
/// </summary>
public static class Back
{
    private const double Overshoot = 1.70158;

    /// <summary>
    /// Overshoots the end value a little before settling on b + c at t = d.
    /// </summary>
    public static double EaseOut(double t, double b, double c, double d)
    {
        t = t / d - 1;
        return c * (t * t * ((Overshoot + 1) * t + Overshoot) + 1) + b;
    }
}
