/*
 * Fills one search row for a Facebook friend by combining the Facebook Graph API with the friend's
 * game account. InitWith requests the profile picture from Facebook and shows the Facebook name,
 * then looks up the linked account; InitAccount and InitPet then fill in the nickname and pet
 * through NetCache callbacks. Selecting the row shows its invite button, deselecting hides it, and
 * a click raises Invite.
 */
using System.Collections.Generic;
using Com.Pelnerix.Dofuspets.Swagger.Model;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(SelectionButton))]
public class FriendsSearchFacebookFriend : MonoBehaviour
{
    public Image Avatar;
    public Text FacebookName;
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

    /// <summary>
    /// The user dictionary needs "id" and "name" entries; indexing a Dictionary with a missing key
    /// throws KeyNotFoundException.
    /// </summary>
    public void InitWith(Dictionary<string, object> user, Credential cred)
    {
        // The avatar Image's preferred size is sent as the requested picture width and height.
        float width = Avatar.preferredWidth;
        float height = Avatar.preferredHeight;
        FB.API(string.Format("/{0}/picture?type=large&width={1}&height={2}", user["id"], width, height), HttpMethod.GET,
            result =>
            {
                Texture2D tex = result.Texture;
                // The sprite covers the whole returned texture and is pivoted at its centre.
                Avatar.sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
            }
        );

        FacebookName.text = user["name"].ToString();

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
            var breed = drarovio.Creation.Breed ?? 0;
            var evoType = drarovio.Evolution.Type ?? 0;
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
