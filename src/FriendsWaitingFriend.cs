/*
 * Displays one pending friend request row. InitWith fills the nickname, avatar and pet details
 * from the friend record through asynchronous cache lookups. Awake wires the row's SelectionButton
 * so the Accept and Refuse buttons are visible only while the row is selected. Clicks on those
 * buttons are forwarded as the OnAccept and OnRefuse events, which the owning panel subscribes to.
 */
using System;
using Com.Pelnerix.Dofuspets.Swagger.Model;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(SelectionButton))]
public class FriendsWaitingFriend : MonoBehaviour
{
	public Image Avatar;
	public Text NickName;
	public Text PetName;
	public Image PetIcon;
	public Image PetFace;

	public Button AcceptButton;
	public Button RefuseButton;

	public event Action OnAccept;
	public event Action OnRefuse;
	
	/// <summary>
	/// Set by InitWith. The owner reads it back to know which request to accept or refuse, and
	/// which one to remove.
	/// </summary>
	[HideInInspector] public Friend Friend;

	private void Awake()
	{
		SelectionButton btn = GetComponent<SelectionButton>();
		btn.OnSelect += () => AcceptButton.gameObject.SetActive(true);
		btn.OnDeSelect += () => AcceptButton.gameObject.SetActive(false);

		btn.OnSelect += () => RefuseButton.gameObject.SetActive(true);
		btn.OnDeSelect += () => RefuseButton.gameObject.SetActive(false);
		
		// The events are null while nobody has subscribed, and then a click does nothing.
		AcceptButton.onClick.AddListener(() =>
		{
			if (OnAccept != null)
			{
				OnAccept();
			}
		});

		RefuseButton.onClick.AddListener(() =>
		{
			if (OnRefuse != null)
			{
				OnRefuse();
			}
		});
	}

	public void InitWith(Friend friend)
	{
		Friend = friend;
		NickName.text = Friend.NickName;
		
		// A missing Pelnerix id falls back to 0.
		NetCache.Instance.DofusPetsAvatar(Friend.Pelnerix.GetValueOrDefault(), avatar =>
		{
			Avatar.sprite = avatar;
		});
		
		// InitPet treats a null result as no pet and shows the translated placeholder name, colour
		// and icon.
		NetCache.Instance.DrarovioByAccount(Friend.Account, InitPet, false);
	}

	private void InitPet(Drarovio drarovio)
	{
		if (drarovio != null)
		{
			PetName.text = drarovio.Creation.Name;
			// A missing breed or evolution type falls back to 0. That indexes the first row or
			// column of the UiFriendUtils icon table.
			int breedId = drarovio.Creation.Breed ?? 0;
			int evoId = drarovio.Evolution.Type ?? 0;
			
			PetFace.sprite = UiFriendUtils.BreedFace(breedId);
			PetIcon.sprite = UiFriendUtils.PetIconFace(breedId, evoId);
		}
		else
		{
			PetName.text = TranslationBase.Instance.GetTranslationFor("NO_PET");
			PetName.color = UiFriendUtils.NoPetColor;
			PetFace.sprite = null;
			PetIcon.sprite = GameHandler.Instance.EvoNoneSprite;
		}
	}
}
