/*
 * Fills the evolution type toggles with a breed's icon faces and switches the panel between
 * personal information and a preview of a chosen type's next evolution. Each switch slides
 * PanelRoot to a local Y, swaps the active child object when that slide ends, then slides back to
 * 200, so the content changes while the panel is moved away. Preview sprites load from Resources
 * by paths built from the pet's animation name and its age and type names.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class EvolutionInformationPanel : MonoBehaviour
{
	[Header("General")] public GameObject PanelRoot;
	public GameObject PersonalInformations;
	public GameObject NextEvolutionInformation;

	[Header("Personal")] public Text TypeLabel;

	[Header("NextEvolution")] public PetAnimationHandler AnimationHandler;
	public Image NextPetImage;

	public Image TypeIcon;

	public Text TypeTitle;

	public Text TypeDescriptionLabel;

	// actual description
	public List<string> TypeDescriptions;
	public List<string> TypeTitles;

	public List<EvolutionToggleButton> Toggles;

	public void SetSprites(int breed)
	{
		// Each toggle shows the breed's face for its own type, passing the type's enum value as an
		// int.
		foreach (var toggle in Toggles)
		{
			toggle.ChangeSprite(UiFriendUtils.PetIconFace(breed, (int) toggle.Type));
		}
	}

	public void SetTypeDescription(EvolutionType type)
	{
		// Only the toggle matching the chosen type is marked on; the others are turned off without
		// reporting back to EvolutionRoot.
		foreach (var toggle in Toggles)
		{
			toggle.SetOn(type == toggle.Type);
		}

		var sequence = DOTween.Sequence();

		sequence.Append(PanelRoot.transform.DOLocalMoveY(516, 0.2f));

		sequence.OnComplete(
			() =>
			{
				// If there is no next evolution, the current age is shown instead in the selected type,
				// on a copy: the current evolution is the record EvolutionManager shares.
				var animType = AnimationHandler.PetDataController.PetType;
				var evolution = EvolutionManager.Instance.GetNextEvolutionFor(AnimationHandler.PetDataController, type);
				if (evolution == null)
				{
					evolution = new LocalEvolution { AgeType = AnimationHandler.PetDataController.CurrentLocalEvolution.AgeType, EvolutionType = type };
				}
				NextPetImage.sprite = GetSpriteForEvolution(animType, evolution);

				// The text lists are indexed by enum value minus one, so a type with value 1 reads
				// element 0.
				TypeDescriptionLabel.text = TypeDescriptions[(int) type - 1];
				TypeTitle.text = TypeTitles[(int) type - 1];

				TypeIcon.sprite = UiFriendUtils.PetIconFace(
					GameHandler.Instance.PetDataController.DrarovioTypeId, (int) type);
				PersonalInformations.SetActive(false);
				NextEvolutionInformation.SetActive(true);
			});

		// This second sequence runs alongside the first: its 0.3 s delay lets the first 0.2 s
		// slide end and the content swap before the panel returns.
		var final = DOTween.Sequence();
		final.Append(PanelRoot.transform.DOLocalMoveY(200, 0.2f).SetDelay(0.3f));
	}

	Sprite GetSpriteForEvolution(PetType currentType, LocalEvolution evolution)
	{
		return EvolutionSprite(currentType.AnimName, evolution.AgeType, GetAgeName(evolution.AgeType),
			GetEvoName(evolution.EvolutionType));
	}

	private static Sprite EvolutionSprite(string animName, AgeType ageType, string age, string evoType)
	{
		var NameBaby = $"textures/Pets/{animName}/{animName}_bebe";
		var SpecificPath = $"textures/Pets/{animName}/{age}/{animName}_{evoType}_{age}";

		// Babies share one sprite per animation name whatever the type; other ages load from an
		// age folder, e.g. CHILD gives
		// textures/Pets/{animName}/enfant/{animName}_{evoType}_enfant.
		return ageType == AgeType.BABY
			? Resources.Load<Sprite>(NameBaby)
			: Resources.Load<Sprite>(SpecificPath); // Here we have the complete specific name correctly
	}

	public static string GetAgeName(AgeType age)
	{
		switch (age)
		{
			case AgeType.CHILD:
				return "enfant";
			case AgeType.ADULT:
				return "adulte";
			case AgeType.MATURE:
				return "mature";
			// BABY and any age not listed above, such as GARDEN, map to the baby name.
			default:
				return "bebe";
		}
	}

	public static string GetEvoName(EvolutionType evoType)
	{
		switch (evoType)
		{
			case EvolutionType.Dirty:
				return "poisseux";
			case EvolutionType.Evil:
				return "brakmarien";
			case EvolutionType.Fat:
				return "ventru";
			case EvolutionType.Gorgeous:
				return "charmant";
			case EvolutionType.Reflection:
				return "bontarien";
			default:
				return "mesure";
		}
	}

	public void SetPersonnalPanel()
	{
		foreach (var toggle in Toggles)
		{
			toggle.SetOn(false);
		}

		var sequence = DOTween.Sequence();

		sequence.Append(PanelRoot.transform.DOLocalMoveY(596, 0.2f));

		sequence.OnComplete(
			() =>
			{
				PersonalInformations.SetActive(true);
				NextEvolutionInformation.SetActive(false);
				Debug.Log("PersoActive");
			});

		var final = DOTween.Sequence();
		final.Append(PanelRoot.transform.DOLocalMoveY(200, 0.2f).SetDelay(0.3f));
	}
}
