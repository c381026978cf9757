/*
 * Switches a three-tab friends menu between the friends, waiting and search panels, keeping one
 * tab highlighted and one panel shown. Each tab button's click calls its Open method, which plays
 * the menu sound, marks that tab selected, clears the other two and activates only that tab's
 * panel. Enabling the menu turns PetGestures off and opens the friends tab, and disabling turns
 * gestures back on and deselects all three tabs.
 */
using Pelnerix.OMG.Audio;
using UnityEngine;
using UnityEngine.UI;


[RequireComponent(typeof(RectTransform))]
public class FriendsMenu : MonoBehaviour
{
    public Button BtnFriends;
    public Button BtnWaiting;
    public Button BtnSearch;
    public RectTransform PanelFriends;
    public RectTransform PanelWaiting;
    public RectTransform PanelSearch;

    /// <summary>
    /// Stays null until the matching Select method first runs; the three Select methods fetch and
    /// cache these instead of Awake.
    /// </summary>
    private SelectionButton _selectionFriends;
    private SelectionButton _selectionWaiting;
    private SelectionButton _selectionSearch;

    void Awake()
    {
        BtnFriends.onClick.AddListener(OpenCreate);
        BtnWaiting.onClick.AddListener(OpenWaiting);
        BtnSearch.onClick.AddListener(OpenResults);
    }

    private void OnEnable()
    {
        // Gestures stay off while the menu is enabled; OnDisable turns them back on.
        PetGestures.Instance.Activate(false);
        // The menu always reopens on the friends tab, whichever tab was showing when it closed.
        OpenCreate();
    }

    private void OnDisable()
    {
        PetGestures.Instance.Activate(true);
        SelectCreate(false);
        SelectWaiting(false);
        SelectResults(false);
    }

    public void OpenCreate()
    {
        AudioManager.Play("event:/GUI/GUI_FXFriendMenu");
        SelectCreate(true);
        SelectWaiting(false);
        SelectResults(false);
        PanelFriends.gameObject.SetActive(true);
        PanelWaiting.gameObject.SetActive(false);
        PanelSearch.gameObject.SetActive(false);
    }

    public void OpenWaiting()
    {
        AudioManager.Play("event:/GUI/GUI_FXFriendMenu");
        SelectCreate(false);
        SelectWaiting(true);
        SelectResults(false);
        PanelFriends.gameObject.SetActive(false);
        PanelWaiting.gameObject.SetActive(true);
        PanelSearch.gameObject.SetActive(false);
    }

    public void OpenResults()
    {
        AudioManager.Play("event:/GUI/GUI_FXFriendMenu");
        SelectCreate(false);
        SelectWaiting(false);
        SelectResults(true);
        PanelFriends.gameObject.SetActive(false);
        PanelWaiting.gameObject.SetActive(false);
        PanelSearch.gameObject.SetActive(true);
    }

    void SelectCreate(bool selected)
    {
        if (_selectionFriends == null)
        {
            _selectionFriends = BtnFriends.GetComponent<SelectionButton>();
        }
        // The selected tab is made non-interactable, so clicking it again fires no onClick and
        // cannot replay the sound; deselecting makes it clickable again.
        BtnFriends.interactable = !selected;
        _selectionFriends.SetSelected(selected);
    }

    void SelectWaiting(bool selected)
    {
        if (_selectionWaiting == null)
        {
            _selectionWaiting = BtnWaiting.GetComponent<SelectionButton>();
        }
        BtnWaiting.interactable = !selected;
        _selectionWaiting.SetSelected(selected);
    }

    void SelectResults(bool selected)
    {
        if (_selectionSearch == null)
        {
            _selectionSearch = BtnSearch.GetComponent<SelectionButton>();
        }
        BtnSearch.interactable = !selected;
        _selectionSearch.SetSelected(selected);
    }
}
