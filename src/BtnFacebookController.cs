/*
 * Runs the Facebook login button: on wake it reuses an existing session or enables the button, and
 * a successful login shows the fetched profile name.
 */
using Facebook.Unity;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BtnFacebookController : MonoBehaviour
{
	public Button			Btn;
	public TranslatedText	Text;

	void Awake()
	{
		Btn.interactable = false;
		Btn.onClick.AddListener(Login);

		if (FB.IsLoggedIn)
		{
			Login();
		}
		else
		{
			Btn.interactable = true;
		}
	}

	private void Login()
	{
		// The failure callback logs out and re-enables the button so another attempt can start.
		FacebookManager.Login(GetPersonalInformation, () => {
			FB.LogOut();
			Btn.interactable = true;
		});
	}

	private void GetPersonalInformation()
	{
		Fcb.Instance.GetPersonnalInfos()
			.OnSuccess((Dictionary<string, object> dic) => {
				Btn.interactable = false;
				Text.text = dic["name"].ToString();
			})
			.Onerror(null)
			.Call();
	}
}
