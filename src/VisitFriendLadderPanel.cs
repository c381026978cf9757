/*
 * Builds the likes ladder. On Start it requests the ladder from DofusPetsApi and creates one
 * VisitFriendLadder row per returned pet, adding each row's SelectionButton to the group. Rows
 * call Sort back as they fill in; Sort reorders the rows, numbers their ranks and copies the
 * user's own rank onto MyPet. An empty ladder or a request error shows NoFriendPanel instead.
 */
using System.Linq;
using Com.Pelnerix.Dofuspets.Swagger.Model;
using Facebook.Unity;
using IO.Swagger.Client;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(SelectionButtonGroup))]
public class VisitFriendLadderPanel : MonoBehaviour
{
    public RectTransform List;
    public VisitFriendLadder FriendPrefab;
    public VisitFriendPet MyPet;
    public GameObject NoFriendPanel;

    private SelectionButtonGroup _btnGroup;

    private void Awake()
    {
        _btnGroup = GetComponent<SelectionButtonGroup>();
    }

    private void Start()
    {
        DofusPetsApi.Instance.VisitLadder()
            .OnSuccess((PetLikeLadder ladder) =>
            {
                var list = ladder.Pets;
                if (list.Count <= 0)
                {
                    NoFriendPanel.SetActive(true);
                }
                else
                {
                    NoFriendPanel.SetActive(false);
                    list.ForEach(ToUiFriend);
                    // The group is initialised only after every row's button has been added to its
                    // Buttons list.
                    _btnGroup.Init();
                }
            })
            .OnError(e =>
            {
                Debug.LogWarning("Unable to retrieve friends : " + e.ErrorCode);
                NoFriendPanel.SetActive(true);
                UiMessageBoxController messageBox = MessageBox2.Instance.Create(MessageBox2.BoxType.Default);
                messageBox.Message.text = TranslationBase.Instance.GetTranslationFor("FriendListLoadError") + " (" + e.ErrorCode + ")";
                messageBox.SetDefaultButton(UiMessageBoxController.Color.Red,  TranslationBase.Instance.GetTranslationFor("OK"), null);
                messageBox.ScrollIn();
            }).Call();
    }

    private void ToUiFriend(Drarovio drarovio)
    {
        VisitFriendLadder uiLadder = Instantiate(FriendPrefab, List.transform, false);
        uiLadder.transform.localScale = Vector3.one;
        uiLadder.InitWith(drarovio);

        SelectionButton btn = uiLadder.GetComponent<SelectionButton>();
        _btnGroup.Buttons.Add(btn);
    }

    public void ChangeCurrentGame(MiniGame game)
    {
        foreach (Transform t in List.transform)
        {
            VersusCreateFriend find = t.GetComponent<VersusCreateFriend>();
            find.ChangeCurrentGame(game.Id);
        }
    }

    public void Sort()
    {
        // List.Sort uses VisitFriendLadder.CompareTo. Row i goes to sibling index i, and ranks are
        // 1-based, so with three rows the best shows #1 and the last #3.
        var comps = GetComponentsInChildren<VisitFriendLadder>().ToList();
        comps.Sort();
        for (int i = 0; i < comps.Count; i++)
        {
            VisitFriendLadder c = comps[i];
            c.transform.SetSiblingIndex(i);
            c.SetRank(i + 1);
            // A row whose pet account matches the logged-in user also updates the user's header
            // rank.
            if (c.Drarovio.Account == User.Instance.Uid)
            {
                MyPet.SetRank(i + 1);
            }
        }
    }
}
