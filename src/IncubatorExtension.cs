using Com.Pelnerix.Dofuspets.Swagger.Model;
using System;

public static class IncubatorExtension
{
	/// <summary>
	/// An incubator counts as ended once its remaining time reaches zero or goes negative.
	/// </summary>
	public static bool Ended(this global::Com.Pelnerix.Dofuspets.Swagger.Model.Incubator incubator)
	{
		return incubator.RemainingTime().TotalSeconds <= 0;
	}

	public static TimeSpan RemainingTime(this Com.Pelnerix.Dofuspets.Swagger.Model.Incubator incubator)
	{
		// Date is parsed with the current culture and compared with local time. The end point is
		// TotalSecondsDuration after Date.
		return DateTime.Parse(incubator.Date).AddSeconds(TotalSecondsDuration).Subtract(DateTime.Now);
	}

	public static int TotalSecondsDuration = 1209600;
}
