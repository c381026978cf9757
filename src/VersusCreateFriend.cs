/*
 * Shows one friend row in the versus creation list, with nickname, avatar, pet and a domination
 * medal and score for the chosen mini-game. InitWith starts a chain of cache lookups. Each of the
 * avatar, pet and domination steps is requested from the previous step's callback, and the
 * caller's callback runs only once domination data arrives. ChangeCurrentGame may run before or
 * after that chain finishes. It stores the game and redraws the medal from whatever domination
 * list is loaded at that point. Selecting the row reveals the create button, whose click raises
 * OnCreateVersus.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Com.Pelnerix.Dofuspets.Swagger.Model;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

[RequireComponent(typeof(SelectionButton))]
public class VersusCreateFriend : MonoBehaviour
{
	public Image Avatar;
	public Text  NickName;
	public Text  PetName;
	public Image PetIcon;
	public Image PetFace;
	public Image Medal;
	public Text  DominationScore;
	public Button CreateVersusButton;

	public event Action OnCreateVersus;

	private Friend               _friend;
	private List<Domination>     _dominations;
	private Action               _callback;
	/// <summary>
	/// Nullable so that a game chosen before domination data arrives is remembered, and
	/// InitDomination then uses it instead of the library's first game.
	/// </summary>
	private int?                 _currentGame;

	private void Awake()
	{
		// Until domination data loads, the row shows no medal and a dash, the same display
		// ChangeCurrentGame uses when no domination matches.
		Medal.gameObject.SetActive(false);
		DominationScore.text = "-";

		var selectBtn = GetComponent<SelectionButton>();
		selectBtn.OnSelect += () =>
		{
			CreateVersusButton.gameObject.SetActive(true);
		};
		
		selectBtn.OnDeSelect += () =>
		{
			CreateVersusButton.gameObject.SetActive(false);
		};
		
		CreateVersusButton.onClick.AddListener(() =>
		{
			if (OnCreateVersus != null)
			{
				OnCreateVersus();
			}
		});
	}
	
	public void InitWith([NotNull] Friend friend, Action callback)
	{
		_friend = friend;
		_callback = callback;
		
		NickName.text = _friend.NickName;

		// A missing Pelnerix value falls back to the type's default before the avatar lookup.
		NetCache.Instance.DofusPetsAvatar(_friend.Pelnerix.GetValueOrDefault(), InitAvatar);
	}

	void InitAvatar(Sprite avatar)
	{
		Avatar.sprite = avatar;
		NetCache.Instance.DrarovioByAccount(_friend.Account, InitPet, false);
	}

	void InitPet([CanBeNull] Drarovio drarovio)
	{
		if (drarovio != null)
		{
			PetName.text = drarovio.Creation.Name;
			var breed = drarovio.Creation.Breed.GetValueOrDefault();
			var evoType = drarovio.Evolution.Type.GetValueOrDefault();
			PetFace.sprite = UiFriendUtils.BreedFace(breed);
			PetIcon.sprite = UiFriendUtils.PetIconFace(breed, evoType);
		}
		else
		{
			PetName.text = TranslationBase.Instance.GetTranslationFor("NO_PET");
			PetName.color = UiFriendUtils.NoPetColor;
			PetIcon.sprite = GameHandler.Instance.EvoNoneSprite;
		}

		NetCache.Instance.Domination(_friend.Account, InitDomination, false);
	}

	void InitDomination(List<Domination> dom)
	{
		_dominations = dom;
		// Unless a game was already chosen, the row starts on the first mini-game in the library.
		// First() throws if that list is empty.
		var currentGame = _currentGame ?? MiniGameLibrary.Instance.MiniGameList.MiniGameInfosList.First().Id;
		ChangeCurrentGame(currentGame);
		
		// Runs only after the avatar, pet and domination steps have all completed, and it is
		// invoked without a null check.
		_callback();
	}

	public void ChangeCurrentGame(int game)
	{
		_currentGame = game;
		// Before domination data has loaded, _dominations is null and the row falls through to the
		// dash display.
		var domination = _dominations == null ? null : _dominations.FirstOrDefault(d => d.Game == game);
		if (domination == null)
		{
			Medal.gameObject.SetActive(false);
			DominationScore.text = "-";
			return;
		}

		Medal.gameObject.SetActive(true);
		// The win medal is shown only when the domination's winning account is the local user.
		Medal.sprite = domination.AccountWin == User.Instance.Uid
			               ? GameHandler.Instance.MedalWin
			               : GameHandler.Instance.MedalLose;
		DominationScore.text = domination.Score.ToString();
	}
}
