using DG.Tweening;

using System.IO;



using UnityEngine;

public class ScreenshotManager
{
	private const string JavaClassName = "com.pelnerix.android.plugin.ShareManager";	
		
	public static string ScreenshotName = "screenshot.png";
		
	/// <summary>
	/// A null or empty shareText falls back to the translated default text. The chooser title is
	/// always the default one.
	/// </summary>
	public static void TakeAndSendScreenShot(string shareText = null)
	{
		//Create the screenshot
		string sharingMessage = TranslationBase.Instance.GetTranslationFor("SHARE_DEFAULT_TITLE");
		string sharingFullText = !string.IsNullOrEmpty(shareText)
			? shareText
			: TranslationBase.Instance.GetTranslationFor("SHARE_DEFAULT_TEXT");

		// With a bare file name, CaptureScreenshot writes under persistentDataPath on mobile, so
		// this path points at that file.
		string screenPath = Application.persistentDataPath + Path.DirectorySeparatorChar + ScreenshotName;

		File.Delete(screenPath);
		Application.CaptureScreenshot(ScreenshotName);

		int width = Screen.width;
		int height = Screen.height;

		Texture2D tex = new Texture2D(width, height, TextureFormat.RGB24, false);			
		tex.ReadPixels(new Rect(0, 0, width, height), 0, 0);
		tex.Apply();
		
		// The capture is written at the end of the frame or later: shares once it is there, and
		// gives up after 5 s (a failed capture) rather than share a later one's file.
		ShareWhenWritten(sharingMessage, sharingFullText, screenPath, Time.realtimeSinceStartup + 5f);
	}

	private static void ShareWhenWritten(string title, string text, string screenPath, float giveUpTime)
	{
		if (File.Exists(screenPath))
			ShareOnAndroid(title, text, screenPath);
		else if (Time.realtimeSinceStartup < giveUpTime)
			DOVirtual.DelayedCall(0f, () => ShareWhenWritten(title, text, screenPath, giveUpTime));
	}
		
	private static void ShareOnAndroid(string title, string text, string screenPath)
	{
		AndroidJavaClass jc = new AndroidJavaClass(JavaClassName);
		jc.CallStatic("shareTextImageChooser", new object[] { text, screenPath, title });		
	}
	
}
