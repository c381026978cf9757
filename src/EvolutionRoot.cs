/*
 * Controls the evolution screen: on creation it fades in its canvas groups, binds back to closing
 * the screen, sets up the information panel and buttons for the current breed, and refreshes the
 * remaining growth time every 60 seconds. Toggle clicks are routed here and forwarded to both the
 * panel and the button controller.
 */
using Pelnerix.OMG.Audio;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class EvolutionRoot : MonoBehaviour
{
	[Header("information")] public EvolutionInformationPanel InfoPanel;

	[Header("Button")] public EvolutionButtonControler ButtonControler;

    [Header("Text")] public Text EvolutionTitleText;
	public Text EvolutionText;

	/// <summary>
	/// True while an extra back action returning to the personal view is registered, so selecting a
	/// second type doesn't register another one.
	/// </summary>
	private bool _needCancelBack;

	public void Awake()
	{
		var images = GetComponentsInChildren<CanvasGroup>();
		foreach (var img in images)
		{
			img.alpha = 0;
			DOTween
				.Sequence()
				.Append(img.DOFade(1, 0.5f))
				.Play();
		}

		GlobalInputManager.Instance.OnBack(QuitEvolution);

		var breed = GameHandler.Instance.PetDataController.DrarovioTypeId;

		InfoPanel.SetSprites(breed);

		ButtonControler.SetSprites(breed);

		InfoPanel.SetPersonnalPanel();
		ButtonControler.SetTypeDescription(EvolutionType.None);
		
		InvokeRepeating("SetEvolutionTime", 0f, 60f);
	}

	private void OnEnable()
	{
		PetGestures.Instance.Activate(false);
	}

	private void OnDisable()
	{
		PetGestures.Instance.Activate(true);
	}

	public void QuitEvolution()
	{
		Destroy(gameObject);
	}

	void SetEvolutionTime()
	{
		var pdc = GameHandler.Instance.PetDataController;
		var duration = pdc.CurrentLocalEvolution.GetAge().Duration;
		var maxvalue =
			PetSettingsHandler.Instance.PetSettings.DEFAULT_MAX_VALUE - pdc.Evolution;
		// E.g. 40 remaining points with a duration of 86400 gives 34560; a growth factor of 0.25
		// removes 8640, leaving 25920, shown as 0 days, 7 hours and 12 minutes.
		var leftTime = maxvalue / 100f * duration;
		leftTime -= (int) (leftTime * pdc.GetGrowthFactor());
		if( pdc.CurrentLocalEvolution.AgeType ==  AgeType.GARDEN)
		{
			EvolutionTitleText.text = "IDENTITY_finalised";
		}
		EvolutionText.text = TranslationBase.Instance.GetTranslationFor(
			"FormatedDayHourSecond",
			((int)leftTime / (60 * 60 * 24)).ToString(),
			(((int)leftTime % (60 * 60 * 24)) / (60 * 60)).ToString(),
			(((int)leftTime / 60) % 60).ToString());
	}

	public void ClicOnEvolutionToogle(bool isOn, EvolutionType type)
	{
		if (isOn)
		{
			AudioManager.Play("event:/GAME/Snake/GAM_Snake_ItemCatch");
			if (!_needCancelBack)
			{
				_needCancelBack = true;
				GlobalInputManager.Instance.OnBack(() => { SetPersonnalInformation(); });
			}

			InfoPanel.SetTypeDescription(type);
			ButtonControler.SetTypeDescription(type);
		}
		else
		{
			// Cancels the registered back action before returning to the personal view; the flag
			// itself is cleared in SetPersonnalInformation.
			if (_needCancelBack)
			{
				GlobalInputManager.Instance.OnBackCancel();
			}
			SetPersonnalInformation();
		}
	}

	private void SetPersonnalInformation()
	{
		_needCancelBack = false;
		InfoPanel.SetPersonnalPanel();
		ButtonControler.SetTypeDescription(EvolutionType.None);
	}
}
