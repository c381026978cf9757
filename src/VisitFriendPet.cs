/*
 * Shows the logged-in user's name, avatar and pet in a header whose rank is set by whichever panel
 * sorts its rows.
 */
using Com.Pelnerix.Dofuspets.Swagger.Model;
using Facebook.Unity;
using IO.Swagger.Client;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(SelectionButton))]
public class VisitFriendPet : MonoBehaviour
{
    public Image Avatar;
    public Text NickName;
    public Text PetName;
    public Image PetIcon;
    public Image PetFace;
    public Text RankTxt;
    public Text LikesTxt;

    private void Awake()
    {
        // The rank stays #?? until a panel's Sort finds the user's row and calls SetRank. The back
        // input returns to the main scene.
        RankTxt.text = "#??";
        GlobalInputManager.Instance.OnBack(() => SceneHandler.Load("Scenes/main"));

        NickName.text = User.Instance.Name;
        // The avatar needs a credential lookup first, while the pet is requested directly by the
        // user's uid.
        NetCache.Instance.Credential(User.Instance.Uid, credential =>
        {
            NetCache.Instance.DofusPetsAvatar(credential.Pelnerix ?? 0, sprite => Avatar.sprite = sprite);
        });
        NetCache.Instance.DrarovioByAccount(User.Instance.Uid, InitPet);
    }

    private void InitPet(Drarovio drarovio)
    {
        PetName.text = drarovio.Creation.Name;
        LikesTxt.text = "" + drarovio.Likes;

        int breed = drarovio.Creation.Breed ?? 0;
        int evo = drarovio.Evolution.Type ?? 0;
        PetFace.sprite = UiFriendUtils.BreedFace(breed);
        PetIcon.sprite = UiFriendUtils.PetIconFace(breed, evo);
    }

    public void SetRank(int rank)
    {
        RankTxt.text = "#" + rank;
    }
}
