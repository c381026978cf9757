using System;
using Com.Pelnerix.Dofuspets.Swagger.Model;

public static class GardenMissionExtension
{
	/// <summary>
	/// The start date plus the length of the mission's type, less 15 minutes per ad watched.
	/// </summary>
	public static DateTime EndDate(this GardenMission mission)
	{
		var type = (GardenMissionType) Enum.Parse(typeof(GardenMissionType), mission.Type);
		var gain = TimeSpan.FromTicks(GardenMissionUtils.AdTimeGain.Ticks * (mission.Ads ?? 0));
		return DateTime.Parse(mission.StartDate).Add(GardenMissionUtils.DurationFrom(type)).Subtract(gain);
	}

	public static bool Ended(this GardenMission mission)
	{
		return mission.EndDate() <= DateTime.Now;
	}
}
