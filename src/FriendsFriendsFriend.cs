/*
 * Fills one friend row in three chained steps. InitWith sets the nickname and requests the avatar.
 * The avatar callback then requests the friend's pet, and the pet callback fills the pet name and
 * icons before calling the onLoaded callback given to InitWith. The delete button is visible only
 * while the row's selection button is selected, and clicking it raises OnDelete.
 */
using System;
using Com.Pelnerix.Dofuspets.Swagger.Model;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(SelectionButton))]
public class FriendsFriendsFriend : MonoBehaviour
{
    [HideInInspector] public Friend Friend;
    [HideInInspector] public Drarovio Drarovio;
    public event Action OnDelete;

    public Image Avatar;
    public Text NickName;
    public Text PetName;
    public Image PetIcon;
    public Image PetFace;
    public Button DeleteButton;
    
    private Action _onLoaded;

    private void Awake()
    {
        var selectionButton = GetComponent<SelectionButton>();
        selectionButton.SetSelected(false);
        // Rows start unselected, so the delete button starts hidden.
        selectionButton.OnSelect += () => DeleteButton.gameObject.SetActive(true);
        selectionButton.OnDeSelect += () => DeleteButton.gameObject.SetActive(false);

        DeleteButton.onClick.AddListener(() =>
        {
            // With no subscriber, a click does nothing.
            if (OnDelete != null)
            {
                OnDelete();
            }
        });
    }

    public void InitWith(Friend friend, Action onLoaded)
    {
        Friend = friend;
        _onLoaded = onLoaded;
        NickName.text = Friend.NickName;
        // A friend without an Pelnerix id is looked up as 0.
        NetCache.Instance.DofusPetsAvatar(Friend.Pelnerix ?? 0, InitAvatar);
    }

    private void InitAvatar(Sprite avatar)
    {
        Avatar.sprite = avatar;
        NetCache.Instance.DrarovioByAccount(Friend.Account,InitPet, false);
    }

    private void InitPet(Drarovio drarovio)
    {
        Drarovio = drarovio;
        // A null drarovio means the friend has no pet, and the row shows placeholder text, colour
        // and icon.
        if (drarovio != null)
        {
            PetName.text = drarovio.Creation.Name;
            // A missing breed or evolution type falls back to 0 for the sprite lookups.
            var breed = drarovio.Creation.Breed ?? 0;
            var type = drarovio.Evolution.Type ?? 0;
            PetFace.sprite = UiFriendUtils.BreedFace(breed);
            PetIcon.sprite = UiFriendUtils.PetIconFace(breed, type);
        }
        else
        {
            PetName.text = TranslationBase.Instance.GetTranslationFor("NO_PET");
            PetName.color = UiFriendUtils.NoPetColor;
            PetIcon.sprite = GameHandler.Instance.EvoNoneSprite;
        }

        // Runs on both branches, so the panel moves on whether or not a pet was found.
        _onLoaded();
    }
}
