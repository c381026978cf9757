/*
 * Holds the keys passed to TranslationBase.GetTranslationFor and decides which language the game
 * uses. The constants are lookup keys, not displayed text, so their values must match the
 * translation data exactly. Some keys are upper case with underscores and some are camel case, and
 * several values differ from their member names. LoadLanguagePref fills CustomLanguage from the
 * "language" preference, and GetCurrentLanguage falls back to the device language while that field
 * is Unknown; LanguageCode maps the result to a short code. Tooltips maps button names to keys,
 * which are translated each time a TootipText property is read.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class I18n
{
	/// <summary>
	/// The sign-in classes use these keys. GoogleConnectError, FacebookConnectError and
	/// PelnerixNoAccount fill their error boxes, and PelnerixConnectError is shown with the error
	/// code appended.
	/// </summary>
	public const string DISCONNECTED = "DISCONNECTED";
	public const string GoogleConnectError = "GoogleConnectError";
	public const string FacebookConnectError = "FacebookConnectError";
	public const string PelnerixConnectError = "PelnerixConnectError";
	public const string LoadingError = "LoadingError";
	public const string PelnerixNoAccount = "PelnerixNoAccount";
	public const string QuestionQuitApp = "QUESTION_QUIT_APP";
	public const string QuestionQuitMiniGame = "QUESTION_QUIT_MINI_GAME";
	public const string MushroomLimitReached = "MUSHROOM_LIMIT_REACHED";
	public const string WakeUpWarning = "WAKE_UP_WARNING";
	public const string SleepWarning = "SLEEP_WARNING";
	public const string SleepRefusal = "SLEEP_REFUSAL";
	public const string GardenAdSuccess = "GardenAdSuccess";
	public const string AdError = "AdError";
	public const string PetRefusePlay = "PetRefusePlay";
	public const string PetRefuseEat = "PetRefuseEat";
	public const string PetRefuseHeal = "PetRefuseHeal";
	public const string PetRefuseClean = "PetRefuseClean";
	public const string FinishBabyToUnlockBeautyContest = "FINISH_BABY_TO_UNLOCK_BEAUTY_CONTEST";
	public const string FinishPetToUnlockDragon = "FINISH_PET_TO_UNLOCK_DRAGON";
	public const string IncubatorConfirmation = "INCUBATOR_CONFIRMATION";
	public const string TooTiredToPLay = "TOO_TIRED_TO_PLAY";
	public const string FatalErrorOnDurations = "FATAL_ERROR_ON_DURATIONS";
	public const string EndGameTemp = "END_GAME_TEMP";
	public const string PetDeadStart = "PET_DEAD_START";
	public const string PetDeadEndPhoenix = "PET_DEAD_END_PHOENIX";
	public const string PetDeadEnd = "PET_DEAD_END";
	public const string VerifyConnection = "VerifyConnection";
	public const string UpdatePetError = "UpdatePetError";
	public const string DeleteGardenPetError = "DeleteGardenPetError";
	public const string AccountCreateTitle = "AccountCreateTitle";
	public const string AccountCreateField = "AccountCreateField";
	public const string AccountCreatePlaceHolder = "AccountCreatePlaceHolder";
	public const string SessionExpired = "SessionExpired";
	public const string BlockedContactError = "BlockedContactError";
	public const string UnlockedContact =		"UnlockedContact";
	public const string LockedContact = 		"LockedContact";
	public const string UnlockedContactError =	"UnlockedContactError";
	public const string LoadFriendListError = 	"LoadFriendListError";
	public const string LockContactError = 		"LockContactError";
	public const string DeletedContact =		"DeletedContact";
	public const string DeleteContactError = 	"DeleteContactError";
	public const string FriendRequestAccepted = "FriendRequestAccepted";
	public const string FriendAcceptError =		"FriendAcceptError";
	public const string FriendRefused =			"FriendRefused";
	/// <summary>
	/// The stored value is "FriendRefusedError", not the member name; code refers to the member,
	/// while the translation data must contain the value.
	/// </summary>
	public const string FriendRefusalError =	"FriendRefusedError";
	public const string FriendListLoadError = 	"FriendListLoadError";
	public const string InvitationSent =		"InvitationSent";
	public const string InvitationSentError =	"InvitationSentError";
	public const string SearchFriendError = 	"SearchFriendError";
	public const string InvitationErrorCause =	"InvitationErrorCause";
	public const string GardenPetsLoadError =	"GardenPetsLoadError";
	public const string GardenPetsEmptyList = 	"GardenPetsEmptyList";
	public const string GardenMissionCreateError =			"GardenMissionCreateError";
	public const string GardenMissionDeleteConfirmation =	"GardenMissionDeleteConfirmation";
	public const string GardenMissionDeleteError = 			"GardenMissionDeleteError";
	public const string ActionError = 					"ActionError";
	public const string FriendVisitRandomNotFound = 	"FriendVisitRandomNotFound";
	public const string LinkWarningMessage =			"LinkWarningMessage";
	public const string NoConnectionWarningMessage = 	"NoConnectionWarningMessage";
	public const string BadClientVersion = 				"BadClientVersion";
	public const string ResetTurialQuestion = 			"ResetTutorialQuestion";
	public const string NoPlayPetAsleep = 				"NoPlayPetAsleep";
	public const string VersusResultError = 			"VersusResultError";
	public const string DeleteRequestError = 			"DeleteRequestError";
	public const string TutorialCallPetTitle =			"TutorialCallPetTitle";
	public const string TutorialCallPetPlaceHolder =	"TutorialCallPetPlaceHolder";
	public const string InvalidName =					"InvalidName";
	public const string SkipTutorialQuestion = 			"SkipTutorialQuestion";
	public const string VersusSentError = 				"VersusSentError";
	public const string VersusResultSentError =			"VersusResultSentError";
	public const string NotEnoughMoneyWarning =			"NotEnoughMoneyWarning";
	public const string DisconnectQuestion = 			"DisconnectQuestion";
	public const string ErrorOtpBan =					"ErrorOtpBan";
	public const string ErrorOtpLocked = 				"ErrorOtpLocked";
	public const string ErrorOtpDeleted = 				"ErrorOtpDeleted";
	public const string ErrorOtpResetPelnerix = 			"ErrorOtpResetPelnerix";
	public const string ErrorOtpSecurityCard = 			"ErrorOtpSecurityCard";
	public const string ErrorOtpFailed = 				"ErrorOtpFailed";
	public const string ErrorOtpPartner	=				"ErrorOtpPartner";
	public const string ErrorOtpMailNoValid	=			"ErrorOtpMailNoValid";
	public const string ErrorOtpBetaClosed =			"ErrorOtpBetaClosed";
	public const string ErrorOtpNoAccount = 			"ErrorOtpNoAccount";
	public const string ErrorOtpAccountLinked =			"ErrorOtpAccountLinked";
	public const string ErrorOtpAccountInvalid =		"ErrorOtpAccountInvalid";
	public const string ErrorOtpAccountShielded =		"ErrorOtpAccountShielded";
	/// <summary>
	/// Notification keys come in pairs, each Title key followed by the matching Message key for the
	/// same kind.
	/// </summary>
	public const string NotificationSadTitle =					"NotificationSadTitle";
	public const string NotificationSadMessage =				"NotificationSadMessage";
	public const string NotificationHungryTitle =				"NotificationHungryTitle";
	public const string NotificationHungryMessage =				"NotificationHungryMessage";
	public const string NotificationTiredTitle =				"NotificationTiredTitle";
	public const string NotificationTiredMessage =				"NotificationTiredMessage";
	public const string NotificationRestedTitle =				"NotificationRestedTitle";
	public const string NotificationRestedMessage =				"NotificationRestedMessage";
	public const string NotificationDeadTitle =					"NotificationDeadTitle";
	public const string NotificationDeadMessage =				"NotificationDeadMessage";
	public const string NotificationEvolutionTitle =			"NotificationEvolutionTitle";
	public const string NotificationEvolutionMessage =			"NotificationEvolutionMessage";
	public const string NotificationBirthdayTitle =				"NotificationBirthdayTitle";
	public const string NotificationBirthdayMessage =			"NotificationBirthdayMessage";
	public const string NotificationIllTitle =					"NotificationIllTitle";
	public const string NotificationIllMessage =				"NotificationIllMessage";
	public const string NotificationGardenMissionTitle =		"NotificationGardenMissionTitle";
	public const string NotificationGardenMissionMessage =		"NotificationGardenMissionMessage";
	public const string NotificationBeautyContestRefillTitle =	"NotificationBeautyContestRefillTitle";
	public const string NotificationBeautyContestRefillMessage ="NotificationBeautyContestRefillMessage";
	public const string NotificationBeautyContestEndTitle =		"NotificationBeautyContestEndTitle";
	public const string NotificationBeautyContestEndMessage =	"NotificationBeautyContestEndMessage";
	public const string UnFreezeWarning = "UnFreezeWarning";

	/// <summary>
	/// Despite the Url suffix, these hold keys rather than addresses, so any address has to be
	/// looked up through them.
	/// </summary>
	public const string PrivacyPolicyUrl = "Privacy_Policy_Url";
	public const string CreateAccountUrl = "CreateAccountUrl";
	public const string ForgotPasswordUrl = "ForgotPasswordUrl";

	public const string Game1010NoMorePlaces = "Game1010NoMorePlaces";

	public const string NoPet = "NO_PET";
	public const string RateApp = "RateApp";
	public const string Soon = "Soon";
	public const string ItemLevel = "ItemLevel";

	public const string FormatedDayHourSecond = "FormatedDayHourSecond";
	public const string FormatedDayHourMinuteSecond = "FormatedDayHourMinuteSecond";

	public const string RelaunchMiniGameQuestion = "RelaunchMinigame";
	public const string RelaunchSpinWheel = "RelaunchSpinWheel";

	/// <summary>
	/// Button labels; Ok is the key that every sign-in error box uses for its single button.
	/// </summary>
	public const string Accept = "ACCEPT";
	public const string Negociate = "NEGOCIATE";
	public const string Obligate = "OBLIGATE";
	public const string Validate = "VALIDATE";
	public const string Ok = "OK";
	public const string Cancel = "CANCEL";
	public const string Yes = "YES";
	public const string No = "NO";
	public const string Later = "LATER";
	public const string Retry = "RETRY";

	public const string GondolaDayTitle = "GONDOLA_DAY_TITLE";

	public const string IncubatorSentPet = "IncubatorSentPet";
	public const string IncubatorSentPetError = "IncubatorSentPetError";
	public const string IncubatorCreatePet = "IncubatorCreatePet";
	public const string IncubatorCreatePetError = "IncubatorCreatePetError";

	public const string BeautyContestWelcome = "BeautyContestWelcome";
	public const string BeautyContestTooLate = "BeautyContestTooLate";
	public const string BeautyContestNotEnoughCandidates = "BeautyContestNotEnoughCandidates";


	/// <summary>
	/// Unknown means no choice has been made, so GetCurrentLanguage uses the device language; as a
	/// static field it holds one value for the whole game.
	/// </summary>
	public static SystemLanguage CustomLanguage = SystemLanguage.Unknown;

	/// <summary>
	/// Keys are button names, and every entry is built with the one-argument constructor, so only a
	/// title key is set.
	/// </summary>
	public static Dictionary<string,TootipText> Tooltips = new Dictionary<string,TootipText>()
	{
		{ "btn_food",			new TootipText("FOOD") },
		{ "btn_heal",			new TootipText("TREATMENTS") },
		{ "btn_custom",			new TootipText("CLOTHES") },
		{ "btn_deco",			new TootipText("DECORATIONS") },
		{ "btn_game",			new TootipText("MINI_GAMES") },
		{ "btn_sleep",			new TootipText("SLEEP") },
		{ "btn_openShop",		new TootipText("OPEN_SHOP") },
		{ "btn_evolutionGaugeBg",	new TootipText("EVOLUTION_GAUGE") },
		{ "btn_kamas",				new TootipText("KAMAS_STOCK") },
		{ "btn_gems",				new TootipText("GEMS_STOCK") }
	};

	/// <summary>
	/// Stores untranslated keys and translates on each property read, so a language change shows on
	/// the next read without rebuilding the entries.
	/// </summary>
	public class TootipText {
		private string _title;
		/// <summary>
		/// Set only by the two-argument constructor, and otherwise it stays null.
		/// </summary>
		public string _desc;
		public TootipText(string title) {
			_title = title;
		}
		public TootipText(string title, string desc) {
			_title = title;
			_desc = desc;
		}

		public string Title {
			get { return TranslationBase.Instance.GetTranslationFor(_title); }
		}
		/// <summary>
		/// For an entry made with a title only, _desc is null, and that null is what gets passed to
		/// GetTranslationFor.
		/// </summary>
		public string Desc {
			get { return TranslationBase.Instance.GetTranslationFor(_desc); }
		}
	}

	/// <summary>
	/// Reads the "language" preference, which must hold a SystemLanguage name such as "French",
	/// matched case-sensitively by Enum.Parse. An unrecognised name throws, the exception is
	/// swallowed, and CustomLanguage keeps its previous value; without the key nothing changes. It
	/// has to run before GetCurrentLanguage for the stored choice to take effect.
	/// </summary>
	public static void LoadLanguagePref()
	{
		if (PlayerPrefs.HasKey("language"))
		{
			try
			{
				CustomLanguage = (SystemLanguage)Enum.Parse(typeof (SystemLanguage), PlayerPrefs.GetString("language"));
			}catch(Exception){}
		}
	}

	/// <summary>
	/// Only five languages get their own code, with Spanish returning "sp". Every other language,
	/// Unknown included, returns "en", so a German device with no preference gives "en".
	/// </summary>
	public static string LanguageCode()
	{
		switch (I18n.GetCurrentLanguage())
		{
			case SystemLanguage.French:				return "fr";
			case SystemLanguage.English:			return "en";
			case SystemLanguage.Italian:			return "it";
			case SystemLanguage.Spanish:			return "sp";
			case SystemLanguage.Portuguese:			return "pt";
			default:									return "en";
		}
	}


	/// <summary>
	/// Unknown acts as "not set". With CustomLanguage still Unknown, a French device returns
	/// French; once LoadLanguagePref has read "Italian", this returns Italian whatever the device
	/// language is.
	/// </summary>
	public static SystemLanguage GetCurrentLanguage()
	{
		return I18n.CustomLanguage == SystemLanguage.Unknown ? Application.systemLanguage : I18n.CustomLanguage;
	}
}
