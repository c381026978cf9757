using GAFInternal.Assets;
using GAFInternal.Core;
using GAFInternal.Data;
using GAFInternal.Utils;
using UnityEngine;

/// <summary>
/// Extension methods for GAFBaseClip to hide internal members.
/// </summary>
public static class GAFBaseClipExtension
{
	private const string movieClipInitializedAssert =
		"GAFBaseClipExtension.{0} called on a GAFBaseClip named '{1}' which is not initialized.";
	private const string movieClipLoadedAssert =
		"GAFBaseClipExtension.{0} called on a GAFBaseClip named '{1}' which is initialized but not loaded.";

	private const string GetSymbolNameMethod = "GetSymbolName";
	private const string SetSymbolNameMethod = "SetSymbolName";
	private const string SetSymbolNameWarning = "GAFBaseClip named '{0}' doesn't have a timeline named '{1}'."; 
	private const string ReachedLabelMethod = "ReachedLabel";
	private const string ReachedLabelWarning = "GAFBaseClip named '{0}' is missing requested label '{1}' in animation '{2}'."; 
	private const string GetCurrentFrameMethod = "GetCurrentFrame";
	private const string GetFramesCountMethod = "GetFramesCount";
	private const string GetDurationInSecondsMethod = "GetDurationInSeconds";
	private const string GetTimelineIDMethod = "GetTimelineID";
	private const string LoadTimelineMethod = "LoadTimeline";
	private const string LoadTimelineAssert =
		"GAFBaseClipExtension.LoadTimeline called on GAFBaseClip named '{0}' with an invalid timelineId";
	private const string SetColorAssert =
		"GAFBaseClipExtension.SetColor called on a GAFBaseClip named '{0}' which doesn't have its individual material.";
	private const string SetAlphaAssert =
		"GAFBaseClipExtension.SetAlpha called on a GAFBaseClip named '{0}' which doesn't have its individual material.";
 

	/// <summary>
	/// Exposes the internal interface by a cast. This throws InvalidCastException if the clip does
	/// not implement it.
	/// </summary>
	public static IGAFMovieClip MovieClip(this GAFBaseClip movieClip)
	{
		return (IGAFMovieClip)movieClip;
	}

	/// <summary>
	/// Very all assertions given on the methods below for the specified movie clip.
	/// </summary>
	public static void VerifyMovieClip(GAFBaseClip movieClip, string method, bool onlyInitialized = false)
	{
		if (!movieClip.isInitialized)
		{
		}

		if (!onlyInitialized && !movieClip.isLoaded)
		{
		}
	}

	/// <summary>
	/// Gets the symbol name of the animation.
	/// </summary>
	public static string GetSymbolName(this GAFBaseClip movieClip)
	{
		// Only initialization is required, because this reads asset timeline metadata.
		VerifyMovieClip(movieClip, GetSymbolNameMethod, true);
		GAFTimelineData timelineData = movieClip.asset.getTimeline(movieClip.timelineID);
		return timelineData.linkageName;
	}

	/// <summary>
	/// Sets the symbol name of the animation.
	/// </summary>
	public static bool SetSymbolName(this GAFBaseClip movieClip, string symbolName, GAFWrapMode wrapMode)
	{
		VerifyMovieClip(movieClip, SetSymbolNameMethod, false);

		// An unknown name gives -1. The clip is then left unchanged and false is returned.
		var timelineID = movieClip.GetTimelineID( symbolName);
		if (timelineID >= 0)
		{
			// Set before LoadTimeline, which saves the current settings object and reapplies it
			// after reinitializing.
			movieClip.settings.wrapMode = wrapMode;
			movieClip.LoadTimeline( timelineID);
			return true;
		}

		Debug.LogWarningFormat(SetSymbolNameWarning, movieClip.asset.name, symbolName);
		return false;
	}

	/// <summary>
	/// Reached the specified label.
	/// </summary>
	public static bool ReachedLabel(this GAFBaseClip movieClip, string label)
	{
		VerifyMovieClip(movieClip, ReachedLabelMethod, false);

		var movieClipInternal = movieClip.MovieClip();

		var labelIndex = movieClipInternal.sequenceNameToIndex(label);
		var sequences = movieClip.asset.getSequences(movieClip.timelineID);

		// labelIndex is compared before the cast to int. An out-of-range index falls through to
		// the warning.
		if (labelIndex < sequences.Count)
		{
			var sequence = sequences[(int)labelIndex];
			var frame = movieClip.internalFrameNumber;

			// Both ends are inclusive. With start 10 and end 20, frames 10 and 20 both count as
			// reached.
			return frame >= sequence.startFrame && frame <= sequence.endFrame;
		}

		Debug.LogWarningFormat(ReachedLabelWarning, movieClip.asset.name, label, movieClip.GetSymbolName());
		return false;
	}

	/// <summary>
	/// Gets the index of the current frame starting at 0.
	/// </summary>
	public static uint GetCurrentFrame(this GAFBaseClip movieClip)
	{
		VerifyMovieClip(movieClip, GetCurrentFrameMethod, false);
		return movieClip.internalFrameNumber;
	}

	/// <summary>
	/// Gets the frame count of the animation.
	/// </summary>
	public static uint GetFramesCount(this GAFBaseClip movieClip)
	{
		VerifyMovieClip(movieClip, GetFramesCountMethod, false);
		return movieClip.MovieClip().getFramesCount();
	}

	/// <summary>
	/// Gets the duration in seconds of the animation.
	/// </summary>
	public static float GetDurationInSeconds(this GAFBaseClip movieClip)
	{
		VerifyMovieClip(movieClip, GetDurationInSecondsMethod, false);
		return movieClip.MovieClip().duration();
	}

	/// <summary>
	/// Gets the timeline identifier for the specified symbol name or -1 if it doesn't exist.
	/// </summary>
	public static int GetTimelineID(this GAFBaseClip movieClip, string symbolName)
	{
		VerifyMovieClip(movieClip, GetTimelineIDMethod, false);

		var timelines = movieClip.asset.getTimelines();

		foreach (var timeline in timelines)
		{
			if (timeline.linkageName == symbolName)
			{
				// The first timeline with a matching linkage name wins.
				return (int)timeline.id;
			}
		}

		return -1;
	}

	/// <summary>
	/// Loads the timeline with the specified identifier.
	/// </summary>
	public static void LoadTimeline(this GAFBaseClip movieClip, int timelineId)
	{
		VerifyMovieClip(movieClip, LoadTimelineMethod, false);

		if (timelineId < 0)
		{
		}

		// Asset and settings are captured before clear(). They are passed back after initialize(),
		// so color, wrap mode and the material flag survive the switch.
		var movieClipAsset = movieClip.asset;
		var movieClipSettings = movieClip.settings;

		movieClip.clear(true);
		movieClip.initialize(movieClipAsset, timelineId);
		movieClip.settings = movieClipSettings;

		// reload() applies the restored settings, then playback starts on the new timeline.
		movieClip.reload();
		movieClip.MovieClip().play();
	}

	/// <summary>
	/// Gets the color.
	/// </summary>
	public static Color GetColor(this GAFBaseClip movieClip)
	{
		return movieClip.settings.animationColorMultiplier;
	}

	/// <summary>
	/// Sets the color.
	/// </summary>
	public static void SetColor(this GAFBaseClip movieClip, Color color)
	{
		if (!movieClip.settings.hasIndividualMaterial)
		{
		}
		// Keeps the current color offset and changes only the multiplier.
		movieClip.setColorAndOffset(color, movieClip.settings.animationColorOffset);

	}

	/// <summary>
	/// Gets the alpha channel of the color.
	/// </summary>
	public static float GetAlpha(this GAFBaseClip movieClip)
	{
		return movieClip.settings.animationColorMultiplier.a;
	}

	/// <summary>
	/// Sets the alpha channel of the color.
	/// </summary>
	public static void SetAlpha(this GAFBaseClip movieClip, float alpha)
	{
		// Unity's overloaded null check is also true for a destroyed object.
		if (movieClip == null) return; // if movie clip suddently destoryed
		if (!movieClip.settings.hasIndividualMaterial)
		{
		}
		// Color is a struct, so editing this copy changes nothing until setColorAndOffset.
		var newAlphaColor = movieClip.settings.animationColorMultiplier;
		newAlphaColor.a = alpha; 
		movieClip.setColorAndOffset(newAlphaColor, movieClip.settings.animationColorOffset);
	}
}
