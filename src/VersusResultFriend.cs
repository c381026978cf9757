/*
 * Shows one finished versus in the results list, with the mini-game logo, a win or lose colour,
 * and the opponent's nickname, avatar, pet and domination medal. InitWith works out which account
 * is the opponent, then starts several independent cache lookups whose callbacks fill the row as
 * they arrive. The avatar needs a nested chain of account, credential and avatar lookups.
 * Selecting the row reveals the result button, whose click raises OnResult. IsLocalWin is public
 * and static and reads only the result passed to it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Com.Pelnerix.Dofuspets.Swagger.Model;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(SelectionButton))]
public class VersusResultFriend : MonoBehaviour
{
	public Image        Avatar;
	public Text         NickName;
	public Text         PetName;
	public Image        PetIcon;
	public Image        PetFace;
	public Image        Medal;
	public Image        Game;
	public Image        Bay;
	public Image        Color;
	public Button 		ResultButton;

	public event Action OnResult;

	/// <summary>
	/// Kept so that InitDomination can match dominations against this versus's game id.
	/// </summary>
	private VersusResult _versus;

	private static readonly Color ColorWin  = new Color32(192, 192, 1, 255);
	private static readonly Color ColorLose = new Color32(252, 27, 27, 255);

	private void Awake()
	{
		var selectBtn = GetComponent<SelectionButton>();
		selectBtn.OnSelect += () =>
		{
			ResultButton.gameObject.SetActive(true);
		};
		
		selectBtn.OnDeSelect += () =>
		{
			ResultButton.gameObject.SetActive(false);
		};

		ResultButton.onClick.AddListener(() =>
		{
			if (OnResult != null)
			{
				OnResult();
			}
		});
	}

	public void InitWith(VersusResult versus)
	{
		_versus = versus;
		Game.sprite = MiniGameLibrary.Instance.GetMiniGameView(versus.GameId.GetValueOrDefault()).LogoTexture;

		// When AccountFor matches AccountFrom the opponent is AccountTo, otherwise it is
		// AccountFrom.
		var friend = versus.AccountFor == versus.AccountFrom ?
							versus.AccountTo :
							versus.AccountFrom;
		
		var isWin = IsLocalWin(versus);
		Color.color = isWin ? ColorWin : ColorLose;

		NetCache.Instance.DrarovioByAccount(friend, InitPet, false);
		NetCache.Instance.Account(friend, account =>
		{
			NickName.text = account.Name;
			
			NetCache.Instance.Credential(account.Uid, credential =>
			{
				// A missing Pelnerix value on the credential falls back to the type's default.
				NetCache.Instance.DofusPetsAvatar(credential.Pelnerix.GetValueOrDefault(), avatar =>
				{
					Avatar.sprite = avatar;
				});
			});
		});
		
		NetCache.Instance.Domination(friend, InitDomination, false);
	}

	public static bool IsLocalWin(VersusResult versus)
	{
		// Ties favour the From side. With AccountFor equal to AccountFrom, scores of 5 and 5 count
		// as a win, but with AccountFor equal to AccountTo the same tie counts as a loss. If
		// AccountFor matches neither account, the result is false.
		return (versus.AccountFor  == versus.AccountFrom &&
			   versus.ScoreFrom >= versus.ScoreTo)
				   ||
			   (versus.AccountFor == versus.AccountTo &&
			   versus.ScoreTo > versus.ScoreFrom);
	}

	private void InitPet(Drarovio drarovio)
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
	}

	public void InitDomination(List<Domination> dom)
	{
		// When no domination exists for this game the medal is left as it is, because this row
		// never hides it, unlike the create row.
		var domination = dom.FirstOrDefault(d => d.Game == _versus.GameId);
		if (domination == null)
		{
			return;
		}

		Medal.gameObject.SetActive(true);
		Medal.sprite = domination.AccountWin == User.Instance.Uid
			               ? GameHandler.Instance.MedalWin
			               : GameHandler.Instance.MedalLose;
	}
}
