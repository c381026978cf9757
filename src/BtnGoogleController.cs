/*
 * Toggles Google Play Games sign-in from one button: a click signs out when already authenticated
 * and authenticates otherwise, and the label shows the user name or a disconnected text.
 */
using GooglePlayGames;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;

public class BtnGoogleController : MonoBehaviour
{
	public Button			Btn;
	public TranslatedText	Text;

	void Awake()
	{
		Btn.interactable = true;
		Btn.onClick.AddListener(BtnClick);
		// If already authenticate when opening this panel, display username as Text
		if (Gpg.IsAuthenticated())
		{
			Login();
		}
	}

	private void BtnClick()
	{
		if (Gpg.IsAuthenticated())
		{
			SignOut();
		}
		else
		{
			Login();
		}
	}

	private void Login()
	{
		// Authentication failure falls through to SignOut, so the label ends up reading
		// DISCONNECTED.
		Gpg.Authenticate(
			GetPersonalInformation,
			SignOut
		);
	}

	private void SignOut()
	{
		Gpg.SignOut();
		Text.text = "DISCONNECTED";
	}

	private void GetPersonalInformation()
	{
		ILocalUser localUser = PlayGamesPlatform.Instance.localUser;
		Text.text = localUser.userName;
	}
}
