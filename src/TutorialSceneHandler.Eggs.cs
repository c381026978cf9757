using DG.Tweening;
using GAF.Core;
using UnityEngine;

/// <summary>
/// The egg choice of the tutorial, between the greeting (steps 0 and 1) and the hatching (step 6):
/// the three eggs fade in, the player taps one, and the handler asks to confirm it. Refusing puts
/// the eggs back and asks again, with another line for the second choice.
/// </summary>
public partial class TutorialSceneHandler
{
	void EggAppear()
	{
		ShowEggs();
		Tutos.Instance.Spawn(2, null, EggChoice);
	}

	/// <summary>
	/// Fades in every egg that is hidden; eggs already shown stay as they are.
	/// </summary>
	void ShowEggs()
	{
		foreach (var egg in new[] { _egg01, _egg02, _egg03 })
		{
			var clip = egg.GetComponent<GAFBakedMovieClip>();
			DOTween.To(() => clip.GetAlpha(), a => clip.SetAlpha(a), 1f, 0.5f);
		}
	}

	/// <summary>
	/// Once step 3 is closed the eggs shake now and then and answer a tap.
	/// </summary>
	void EggChoice()
	{
		ShowEggs();
		Tutos.Instance.Spawn(3, null, () => SetEggsChoosable(true));
	}

	void SetEggsChoosable(bool choosable)
	{
		foreach (var egg in new[] { _egg01, _egg02, _egg03 })
		{
			var selection = egg.GetComponent<TutoEggSelection>();
			selection.OnSelect = SelectEgg;
			selection.enabled = choosable;
			egg.GetComponent<TutoEgg>().enabled = choosable;
		}
	}

	/// <summary>
	/// The other eggs leave; step 4 (step 5 on a second choice) leads to the confirmation.
	/// </summary>
	void SelectEgg(GameObject egg)
	{
		SetEggsChoosable(false);
		_selectedEgg = egg;

		foreach (var other in new[] { _egg01, _egg02, _egg03 })
		{
			if (other != egg)
			{
				other.SetActive(false);
			}
		}

		Tutos.Instance.Spawn(secondChoice ? 5 : 4, null, ValidateEggChoice);
	}

	void RespawnEgg()
	{
		secondChoice = true;
		eta();
	}
}
