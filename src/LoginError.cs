/*
 * Turns a login error body from the server into a message box. Known reason codes map to
 * translation keys, and the OTPTIMEFAILED reason gets its own box type.
 */
using System.Collections.Generic;
using Com.Pelnerix.Haapi.Swagger.Model;
using UnityEngine;

public class LoginError
{
	/// <summary>
	/// Several reasons share one translation key. A reason missing from this table is shown as raw
	/// text.
	/// </summary>
	public static readonly Dictionary<string, string> Errors = new Dictionary<string, string>
	{
		{ "BAN", "ErrorOtpBan" },
		{ "BLACKLIST", "ErrorOtpLocked" },
		{ "LOCKED", "ErrorOtpLocked" },
		{ "DELETED", "ErrorOtpDeleted" },
		{ "RESETANKAMA", "ErrorOtpResetPelnerix" },
		{ "SECURITYCARD", "ErrorOtpSecurityCard" },
		{ "BRUTEFORCE", "ErrorOtpLocked" },
		{ "FAILED", "ErrorOtpFailed" },
		{ "PARTNER", "ErrorOtpPartner" },
		{ "MAILNOVALID", "ErrorOtpMailNoValid" },
		{ "BETACLOSED", "ErrorOtpBetaClosed" },
		{ "NOACCOUNT", "ErrorOtpNoAccount" },
		{ "ACCOUNT_LINKED", "ErrorOtpAccountLinked" },
		{ "ACCOUNT_INVALID", "ErrorOtpAccountInvalid" },
		{ "ACCOUNT_SHIELDED", "ErrorOtpAccountShielded" }
	};

	/// <summary>
	/// The content must be a string holding a serialized ErrorAccountLogin, because the cast throws
	/// on any other type. The callback, null by default, is attached to the OK button.
	/// </summary>
	public static void ErrorBox(object content, UnityEngine.Events.UnityAction callback = null)
	{
		// Deserialize the content into ErrorAccountLogin
		ErrorAccountLogin error = (ErrorAccountLogin)DofusPetsApi.Instance.ApiClient.Deserialize((string)content, typeof(ErrorAccountLogin), null);
		string reason = error.Reason;
		UiMessageBoxController box;
		if (reason == "OTPTIMEFAILED")
		{
			// This box type is used without setting message text here.
			box = MessageBox2.Instance.Create(MessageBox2.BoxType.OtpTimeFailed);
		}
		else
		{
			box = MessageBox2.Instance.Create();
			box.Message.text = Errors.ContainsKey(reason) ? TranslationBase.Instance.GetTranslationFor(Errors[reason]) : reason;
		}
		box.SetDefaultButton(UiMessageBoxController.Color.Red, TranslationBase.Instance.GetTranslationFor("OK"), callback);
		box.ScrollIn();

	}
}
