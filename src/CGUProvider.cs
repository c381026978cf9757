using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The terms-of-use canvas shown before the first guest sign-in. It shows the terms the account
/// API gives (the text stays as it is when they cannot be had). Accepting stores "cgu" = 1 in
/// PlayerPrefs, so the canvas does not come back, closes it and calls OnAccept.
/// </summary>
public class CGUProvider : MonoBehaviour
{
	public Text Content;
	public Button AcceptButton;

	public Action OnAccept;

	private void Start()
	{
		AcceptButton.onClick.AddListener(Accept);
		PelnerixApi.Instance.GetCgu().OnSuccess(result =>
		{
			if (Content != null && result.Data != null)
			{
				Content.text = result.Data.Content;
			}
		}).OnError(e => Debug.LogWarning("[CGU] error : " + e.ErrorCode)).Call();
	}

	private void Accept()
	{
		PlayerPrefs.SetInt("cgu", 1);
		PlayerPrefs.Save();
		Destroy(gameObject);
		if (OnAccept != null)
		{
			OnAccept();
		}
	}
}
