/*
 * Collects email addresses at the end of the demo and keeps them in one semicolon-separated text
 * file under persistentDataPath. Start loads the file into _mails. ValidMail rejects duplicates
 * and malformed addresses through a message box; for a valid address it appends the address,
 * rewrites the file and confirms. RelaunchGame resets the shared demo timer and loads the start
 * scene.
 */
using System.Text.RegularExpressions;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using System;
using System.Globalization;
using System.IO;
using System.Linq;

public class EndDemoHandler : MonoBehaviour {
	public InputField mailInput;
	public Button validMailButton;
	public Button relaunchButton;

	/// <summary>
	/// Set lazily by LoadMails, and SaveMails writes to it, so LoadMails must have run first; Start
	/// ensures that.
	/// </summary>
	private static string MailsSavePath;
	private string _mails;

	private void Start () {
		_mails = LoadMails();
		print("mails = " + _mails);
	}

	public void OnEndEdit (InputField input)
	{
		validMailButton.transform.DOPunchScale(Vector3.one*.3f, 1, 10, 1);
	}

	public void ValidMail ()
	{
		var value = mailInput.text;
		print("value = " + value);
		var error = string.Empty;
		// Every stored address ends with ';', so the split list also holds a trailing empty entry.
		var mails = _mails.Split(';').ToList();
		if (mails.Contains(value))
		{
			error = "cet email est déjà enregistré";
		}

		// Checked after the duplicate test, so for an address that fails both checks the format
		// message replaces the duplicate one.
		if (!IsValidEmail(value))
		{
			error = "mauvais formatage.";
		}
		if (!string.IsNullOrEmpty(error))
		{
			var boxHandler = MessageBox2.Instance.Create(MessageBox2.BoxType.Default);
			boxHandler.Message.text = "Email invalide : "+error;
			boxHandler.AddButton(UiMessageBoxController.Color.Red, "OK", null);
			boxHandler.ScrollIn();
			return;
		}
		validMailButton.transform.DOPunchScale(Vector3.one*.1f, 1, 10, 1);
		_mails += mailInput.text + ";";
		SaveMails();
				var boxHandler2 = MessageBox2.Instance.Create(MessageBox2.BoxType.Default);
		boxHandler2.Message.text = "L'email "+mailInput.text+" a été correctement enregistré.";
		boxHandler2.AddButton(UiMessageBoxController.Color.Green, "OK", () =>
		{
			mailInput.text = string.Empty;
		});
		boxHandler2.ScrollIn();
	}

	private bool _relaunching;
	public void RelaunchGame ()
	{
		// Ignores repeated clicks while the punch tween plays; Relaunch runs only when that tween
		// completes.
		if (_relaunching)
			return;
		_relaunching = true;
		relaunchButton.transform.DOPunchScale(Vector3.one*.1f, .5f, 10, 1).OnComplete(Relaunch);
	}

	public static void Relaunch()
	{
		DemoHandler.Instance.ResetTimer();
		SceneHandler.Load("Scenes/Start");
	}
	bool invalid ;
	public bool IsValidEmail(string strIn)
	{
		// Reset on each call because DomainMapper reports a failed domain conversion through this
		// field instead of throwing.
		invalid = false;
		if (string.IsNullOrEmpty(strIn))
			return false;

		// Use IdnMapping class to convert Unicode domain names.
		try {
			strIn = Regex.Replace(strIn, @"(@)(.+)$", this.DomainMapper,RegexOptions.None);
		}
		catch (Exception) {
			return false;
		}

		if (invalid)
			return false;

		// Return true if strIn is in valid e-mail format.
		try {
			return Regex.IsMatch(strIn, @"^(?("")("".+?(?<!\\)""@)|(([0-9a-z]((\.(?!\.))|[-!#\$%&'\*\+/=\?\^`\{\}\|~\w])*)(?<=[0-9a-z])@))(?(\[)(\[(\d{1,3}\.){3}\d{1,3}\])|(([0-9a-z][-\w]*[0-9a-z]*\.)+[a-z0-9][\-a-z0-9]{0,22}[a-z0-9]))$", 
				RegexOptions.IgnoreCase);
		}
		catch (Exception) {
			return false;
		}
	}

	private string DomainMapper(Match match)
	{
		// IdnMapping class with default property values.
		var idn = new IdnMapping();

		var domainName = match.Groups[2].Value;
		try {
			domainName = idn.GetAscii(domainName);
		}
		catch (ArgumentException) {
			invalid = true;       
		}
		return match.Groups[1].Value + domainName;
	}

	public void SaveMails()
	{
		File.WriteAllText(MailsSavePath, _mails);
	}

	public static string LoadMails()
	{
		if (string.IsNullOrEmpty(MailsSavePath))
		{
			MailsSavePath = Application.persistentDataPath+"/demoMails.dat";
		}
		// Returns an empty string when no file exists yet, so the first ValidMail starts from an
		// empty list.
		return !File.Exists(MailsSavePath)? string.Empty : File.ReadAllText(MailsSavePath);
	}
}
