/*
 * Fills one friend-search row from a Credential: the avatar by the credential's Pelnerix id, then
 * the account's name, then that account's pet name and icon. The data arrives through chained
 * NetCache callbacks, from InitWith to InitAccount to InitPet. The invite button shows only while
 * the row's SelectionButton is selected, and clicking it raises Invite.
 */
using Com.Pelnerix.Dofuspets.Swagger.Model;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(SelectionButton))]
public class FriendsSearchDofusFriend : MonoBehaviour
{
    public Image Avatar;
    public Text NickName;
    public Text PetName;
    public Image PetIcon;
    public Button InviteButton;
    public event System.Action Invite;

    void Awake()
    {
        SelectionButton sb = GetComponent<SelectionButton>();

        sb.OnSelect += () => InviteButton.gameObject.SetActive(true);
        sb.OnDeSelect += () => InviteButton.gameObject.SetActive(false);

        InviteButton.onClick.AddListener(() => { if (Invite != null) Invite(); });
    }

    public void InitWith(Credential cred)
    {
        // A credential without an Pelnerix id asks for the avatar of id 0.
        NetCache.Instance.DofusAvatar(cred.Pelnerix ?? 0, avatar => { Avatar.sprite = avatar; });

        NetCache.Instance.Account(cred.Account, InitAccount);
    }

    void InitAccount(Account account)
    {
        NickName.text = account.Name;
        NetCache.Instance.DrarovioByAccount(account.Uid, InitPet, false);
    }

    void InitPet(Drarovio drarovio)
    {
        if (drarovio != null)
        {
            PetName.text = drarovio.Creation.Name;
            // A missing breed or evolution type counts as 0 when the icon is chosen.
            var breed = drarovio.Creation.Breed ?? 0;
            var evoType = drarovio.Evolution.Type ?? 0;
            PetIcon.sprite = UiFriendUtils.PetIconFace(breed, evoType);
        }
        else
        {
            // With no pet, the name shows the translated NO_PET text in NoPetColor and the icon
            // falls back to EvoNoneSprite.
            PetName.text = TranslationBase.Instance.GetTranslationFor("NO_PET");
            PetName.color = UiFriendUtils.NoPetColor;
            PetIcon.sprite = GameHandler.Instance.EvoNoneSprite;
        }
    }
}
