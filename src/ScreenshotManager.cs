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

		Application.CaptureScreenshot(ScreenshotName);

		// With a bare file name, CaptureScreenshot writes under persistentDataPath on mobile, so
		// this path points at that file.
		string screenPath = Application.persistentDataPath + Path.DirectorySeparatorChar + ScreenshotName;

		int width = Screen.width;
		int height = Screen.height;

		Texture2D tex = new Texture2D(width, height, TextureFormat.RGB24, false);			
		tex.ReadPixels(new Rect(0, 0, width, height), 0, 0);
		tex.Apply();
		
		ShareOnAndroid(sharingMessage, sharingFullText, screenPath);
	}
		
	private static void ShareOnAndroid(string title, string text, string screenPath)
	{
		AndroidJavaClass jc = new AndroidJavaClass(JavaClassName);
		jc.CallStatic("shareTextImageChooser", new object[] { text, screenPath, title });		
	}
	
}
