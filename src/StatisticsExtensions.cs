using System;
using System.Collections.Generic;
using System.Linq;

public static class StatisticsExtensions
{
    /// <summary>
    /// The standard deviation of the values (over the whole population) divided by their mean:
    /// 0 when they are all equal, higher the more uneven they are. Values whose mean is 0 give 0.
    /// Example: 10, 20 and 30 give about 8.165 / 20 = 0.408.
    /// </summary>
    public static double CoefficientOfVariance(this IEnumerable<double> values)
    {
        List<double> list = values.ToList();
        double mean = list.Average();
        if (mean == 0)
        {
            return 0;
        }

        double variance = list.Sum(v => (v - mean) * (v - mean)) / list.Count;
        return Math.Sqrt(variance) / mean;
    }
}
