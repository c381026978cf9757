/*
 * Shows one name-search result as a row: the nickname comes straight from the Friend record, the
 * avatar from its Pelnerix id, and the pet's name, face and icon arrive once NetCache returns the
 * account's pet. The invite button is visible only while the row is selected, and clicking it
 * raises Invite.
 */
using Com.Pelnerix.Dofuspets.Swagger.Model;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(SelectionButton))]
public class FriendsSearchFriend : MonoBehaviour
{
    public Image Avatar;
    public Text NickName;
    public Text PetName;
    public Image PetIcon;
    public Image PetFace;
    public Button InviteButton;
    public event System.Action Invite;
    /// <summary>
    /// Kept so that the panel's invite handler can read the Pelnerix id at click time.
    /// </summary>
    [HideInInspector]
    public Friend Friend;

    void Awake()
    {
        SelectionButton sb = GetComponent<SelectionButton>();

        sb.OnSelect += () => InviteButton.gameObject.SetActive(true);
        sb.OnDeSelect += () => InviteButton.gameObject.SetActive(false);

        InviteButton.onClick.AddListener(() => { if (Invite != null) Invite(); });
    }

    public void InitWith(Friend friend)
    {
        Friend = friend;
        NickName.text = Friend.NickName;
        NetCache.Instance.DofusPetsAvatar(Friend.Pelnerix ?? 0, avatar => { Avatar.sprite = avatar; });

        NetCache.Instance.DrarovioByAccount(Friend.Account, InitPet, false);
    }

    void InitPet(Drarovio drarovio)
    {
        if (drarovio != null)
        {
            PetName.text = drarovio.Creation.Name;
            var breed = drarovio.Creation.Breed ?? 0;
            var evoType = drarovio.Evolution.Type ?? 0;
            // Only this row type also sets a breed face; in the no-pet branch PetFace keeps
            // whatever sprite it already had.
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
}
