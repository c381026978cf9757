/*
 * Shows one row for an incoming versus request: the challenger's name, avatar and pet, the game
 * logo, the score to beat and, when a domination record exists for that game, a win or lose medal.
 * The Accept and Refuse buttons appear only while the row is selected. They only raise events for
 * the owning panel to act on.
 */
using UnityEngine;
using System;
using System.Linq;
using Com.Pelnerix.Dofuspets.Swagger.Model;
using UnityEngine.UI;

[RequireComponent(typeof(SelectionButton))]
public class VersusWaitingFriend : MonoBehaviour
{
	public Image Avatar;
	public Text NickName;
	public Text PetName;
	public Image PetIcon;
	public Image PetFace;
	public Image Medal;
	public Image Game;
	public Text Score;

	public Button AcceptButton;
	public Button RefuseButton;

	public event Action OnAcceptVersus;
	public event Action OnRefuseVersus;

	private VersusRequest _versus;
	
	private void Awake()
	{
		// The medal stays hidden unless InitDomination finds a record for this game.
		Medal.gameObject.SetActive(false);
		
		var button = GetComponent<SelectionButton>();
		button.OnSelect += () => AcceptButton.gameObject.SetActive(true);
		button.OnDeSelect += () => AcceptButton.gameObject.SetActive(false);
		button.OnSelect += () => RefuseButton.gameObject.SetActive(true);
		button.OnDeSelect += () => RefuseButton.gameObject.SetActive(false);
		
		AcceptButton.onClick.AddListener(() =>
		{
			OnAcceptVersus?.Invoke();
		});
		
		RefuseButton.onClick.AddListener(() =>
		{
			OnRefuseVersus?.Invoke();
		});
	}

	public void InitWith(VersusRequest versus)
	{
		// _versus is stored before the Domination lookup because its callback reads
		// _versus.GameId; a null GameId shows the logo for game 0.
		_versus = versus;
		Game.sprite = MiniGameLibrary.Instance.GetMiniGameView(versus.GameId ?? 0).LogoTexture;
		Score.text = versus.Score.ToString();		
		
		NetCache.Instance.DrarovioByAccount(versus.AccountFrom, InitPet);
				
		NetCache.Instance.Account(versus.AccountFrom, account =>
		{
			NickName.text = account.Name;
			NetCache.Instance.Credential(account.Uid, credential =>
				NetCache.Instance.DofusPetsAvatar(credential.Pelnerix ?? 0, avatar => Avatar.sprite = avatar));
		});

		NetCache.Instance.Domination(versus.AccountFrom, InitDomination);
	}
	
	/// <summary>
	/// Without a pet, PetFace keeps its previous sprite.
	/// </summary>
	private void InitPet(Drarovio drarovio)
	{
		if (drarovio != null)
		{
			PetName.text = drarovio.Creation.Name;
			int breed = drarovio.Creation.Breed ?? 0;
			int level = drarovio.Evolution.Type ?? 0;
			PetFace.sprite = UiFriendUtils.BreedFace(breed); 
			PetIcon.sprite = UiFriendUtils.PetIconFace(breed, level);
		}
		else
		{
			PetName.text = TranslationBase.Instance.GetTranslationFor("NO_PET");
			PetName.color = UiFriendUtils.NoPetColor;
			PetIcon.sprite = GameHandler.Instance.EvoNoneSprite;
		}
	}

	
	public void InitDomination(System.Collections.Generic.List<Domination> dom)
	{
		var domination = dom.FirstOrDefault(d => d.Game == _versus.GameId);

		if (domination == null)
		{
			return;
		}
		
		Medal.gameObject.SetActive(true);
		// Uses the win sprite only when the record's AccountWin equals the local User's Uid.
		Medal.sprite = domination.AccountWin == User.Instance.Uid ? GameHandler.Instance.MedalWin : GameHandler.Instance.MedalLose;
	}
}
