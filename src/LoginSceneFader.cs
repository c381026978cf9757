/*
 * Fades in the login screen on start. The logo fades over one second, and the login, provider and
 * button groups each fade over one second, starting 0.25 s apart.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class LoginSceneFader : MonoBehaviour
{
	public Image Logo;
	public CanvasGroup Login;
	public CanvasGroup Providers;
	public CanvasGroup Buttons;
	
	private void Start ()
	{
		Logo.color = new Color(Logo.color.r, Logo.color.g, Logo.color.b, 0);
		Logo.DOColor(new Color(Logo.color.r, Logo.color.g, Logo.color.b, 1), 1f);

		Login.alpha = 0f;
		Login.DOFade(1f, 1f).SetDelay(0.25f);
		
		Providers.alpha = 0f;
		Providers.DOFade(1f, 1f).SetDelay(0.5f);
		
		Buttons.alpha = 0f;
		Buttons.DOFade(1f, 1f).SetDelay(0.75f);
	}
}
