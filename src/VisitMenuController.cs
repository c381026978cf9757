/*
 * Switches the visit menu between a friends tab and a ladder tab, and starts a random visit.
 * Opening a tab shows its panel, hides the other and marks its button selected and
 * non-interactable, so the open tab cannot be clicked again. Enabling the menu always reopens the
 * friends tab, and disabling it clears both selections. The random visit asks DofusPetsApi for
 * pets and loads the visit scene with them, or shows an error box.
 */
using System.Linq;
using Pelnerix.OMG.Audio;
using Com.Pelnerix.Dofuspets.Swagger.Model;
using IO.Swagger.Client;
using UnityEngine;
using UnityEngine.UI;
using Random = System.Random;

[RequireComponent(typeof(RectTransform))]
public class VisitMenuController : MonoBehaviour
{
    public Button BtnFriends;
    public Button BtnLadder;
    public Button BtnTinder;
    public RectTransform PanelFriends;
    public RectTransform PanelLadder;

    private SelectionButton _selectionFriends;
    private SelectionButton _selectionLadder;

    private void Awake()
    {
        BtnFriends.onClick.AddListener(OpenFriends);
        // The ladder button opens the ladder panel through OpenWaiting.
        BtnLadder.onClick.AddListener(OpenWaiting);
        BtnTinder.onClick.AddListener(OpenTinder);
    }

    private void OnEnable()
    {
        GlobalInputManager.Instance.OnBack(() => SceneHandler.Load("Scenes/main"));
        OpenFriends();
    }

    private void OnDisable()
    {
        SelectFriends(false);
        SelectLadder(false);
    }


    public void OpenFriends()
    {
        // Audio
        AudioManager.Play("event:/GUI/GUI_FXFriendMenu");

        SelectFriends(true);
        SelectLadder(false);

        PanelFriends.gameObject.SetActive(true);
        PanelLadder.gameObject.SetActive(false);
    }
    
    public void OpenWaiting()
    {
        // Audio
        AudioManager.Play("event:/GUI/GUI_FXFriendMenu");

        SelectFriends(false);
        SelectLadder(true);

        PanelFriends.gameObject.SetActive(false);
        PanelLadder.gameObject.SetActive(true);
    }

    /// <summary>
    /// Hides both panels and clears both tab selections.
    /// </summary>
    public void OpenResults()
    {
        SelectFriends(false);
        SelectLadder(false);

        PanelFriends.gameObject.SetActive(false);
        PanelLadder.gameObject.SetActive(false);
    }

    private void SelectFriends(bool selected)
    {
        // The SelectionButton is fetched on first use and then cached.
        if(_selectionFriends == null) _selectionFriends = BtnFriends.GetComponent<SelectionButton>();
        BtnFriends.interactable = !selected;
        _selectionFriends.SetSelected(selected);
    }
    
    private void SelectLadder(bool selected)
    {
        if(_selectionLadder == null) _selectionLadder = BtnLadder.GetComponent<SelectionButton>();
        BtnLadder.interactable = !selected;
        _selectionLadder.SetSelected(selected);
    }
    
    private static void OpenTinder()
    {
        DofusPetsApi.Instance
            .VisitRandom()
            .OnSuccess((PetLikeRandom r) =>
            {
                //Actual ids
                var petIds = r.Pets.Where((petId, b) => petId != GameHandler.Instance.PetDataController.Uid).ToList();

                // The uid of the pet in PetDataController has already been filtered out of the
                // list stored here. Random visits carry no creeps.
                GameHandler gameHandler = GameHandler.Instance;
                gameHandler.FriendVisit = new FriendVisitInfo { PetUids = petIds, Creeps = 0 };
                SceneHandler.Load("Scenes/FriendVisit2");
            })
            .OnError(VisitRandomErrorBox).Call();
    }

    private static void VisitRandomErrorBox(ApiException e)
    {
        // A null exception is logged with code -1.
        Debug.LogWarning("[FRIEND VISIT] error : " + (e == null ? -1 : e.ErrorCode));
        UiMessageBoxController messageBox = MessageBox2.Instance.Create(MessageBox2.BoxType.Default);
        messageBox.Message.text = TranslationBase.Instance.GetTranslationFor("FriendVisitRandomNotFound");
        messageBox.SetDefaultButton(UiMessageBoxController.Color.Red, TranslationBase.Instance.GetTranslationFor("OK"), null);
        messageBox.ScrollIn();
    }
}
