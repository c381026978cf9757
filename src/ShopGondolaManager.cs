/*
 * Builds the gondola shop offer for the current day: a colour and three store keys picked from
 * static tables keyed by EvolutionType. GetDay fills the shared static tables on its first call.
 * It then takes the evolution from today's weekday and a four-week rotation from the day of the
 * year, and formats three product keys from that evolution's key template.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using static Pelnerix.Purchasing.PelnerixIapButton;

public class ShopGondolaManager : MonoBehaviour {
	public class GondolaDay {
		public EvolutionType	Evolution;
		public Color			Color;
		public string[]			Keys;
	}

	private static Dictionary<EvolutionType, Color>				_colors;
	private static Dictionary<EvolutionType, string>			_shopKeys;

	public ShopGondolaManager() {
	}

	/// <summary>
	/// Fills both static tables together; GetDay calls it whenever either table is still null.
	/// </summary>
	static void Initialize()
	{
		_colors = new Dictionary<EvolutionType, Color>()
		{
			{ EvolutionType.None,		UiFriendUtils.ColorNone },
			{ EvolutionType.Normal,		UiFriendUtils.ColorModerate },
			{ EvolutionType.Gorgeous,	UiFriendUtils.ColorBeauty },
			{ EvolutionType.Evil,		UiFriendUtils.ColorBrakmar },
			{ EvolutionType.Dirty,		UiFriendUtils.ColorDirty },
			{ EvolutionType.Fat,		UiFriendUtils.ColorFat },
			{ EvolutionType.Reflection,	UiFriendUtils.ColorBonta }
		};
		_shopKeys = new Dictionary<EvolutionType, string>()
		{
			{ EvolutionType.None,			"com.pelnerix.dofuspets.gondola.none.{0}" },
			{ EvolutionType.Normal,			"com.pelnerix.dofuspets.gondola.normal.{0}" },
			{ EvolutionType.Gorgeous,		"com.pelnerix.dofuspets.gondola.gorgeous.{0}" },
			{ EvolutionType.Evil,			"com.pelnerix.dofuspets.gondola.evil.{0}" },
			{ EvolutionType.Dirty,			"com.pelnerix.dofuspets.gondola.dirty.{0}" },
			{ EvolutionType.Fat,			"com.pelnerix.dofuspets.gondola.fat.{0}" },
			{ EvolutionType.Reflection,		"com.pelnerix.dofuspets.gondola.reflection.{0}" }
		};
	}

	public GondolaDay	GetDay(DayOfWeek day)
	{
		if (_colors == null
			|| _shopKeys == null)
			Initialize();
		if (_colors == null
			|| _shopKeys == null)
			return null;
		DateTime	d = DateTime.Now;
		int			dayOfYear = d.DayOfYear;
		// Day 10 gives ceil(1.43) = 2, so rotation 2, rotationIdx 6, and the keys use 7, 8 and 9;
		// weeks 1 to 53 map to rotations 0 to 3, giving key numbers 1 to 12.
		int			week = Mathf.CeilToInt(dayOfYear / 7f);
		int			rotation = week % 4;
		int			rotationIdx = rotation * 3;

		// The current weekday's number is cast and used as the dictionary key, so a value with no
		// entry in the tables throws KeyNotFoundException.
		EvolutionType evolution = (EvolutionType)d.DayOfWeek;
		string baseKey = _shopKeys[evolution];
		GondolaDay res = new GondolaDay() {
			Evolution = evolution,
			Color = _colors[evolution],
			Keys = new string[]
			{
				PelnerixIapButtonStoreManager.FormatGondolaKey(baseKey, rotationIdx + 1),
				PelnerixIapButtonStoreManager.FormatGondolaKey(baseKey, rotationIdx + 2),
				PelnerixIapButtonStoreManager.FormatGondolaKey(baseKey, rotationIdx + 3)
			}
		};
		return res;
	}
}
