/*
 * Switches between the garden and actions tabs of the parent GardenDialog. Enabling it subscribes
 * both buttons and opens the garden tab. Disabling it unsubscribes them and deselects both. The
 * selected tab's button is made non-interactable so it cannot be pressed again.
 */
using UnityEngine;
using UnityEngine.UI;

public class GardenMenu : MonoBehaviour
{
    public Button BtnGarden;
    public Button BtnActions;

    private SelectionButton _selectionGarden;
    private SelectionButton _selectionActions;
    private GardenDialog _gardenDialog;

    private void Awake()
    {
        _gardenDialog = GetComponentInParent<GardenDialog>();
    }

    private void OnEnable()
    {
        BtnGarden.onClick.AddListener(OpenGarden);
        BtnActions.onClick.AddListener(OpenActions);
        OpenGarden();
    }

    private void OnDisable()
    {
        BtnGarden.onClick.RemoveListener(OpenGarden);
        BtnActions.onClick.RemoveListener(OpenActions);
        SelectGarden(false);
        SelectActions(false);
    }

    public void OpenGarden()
    {
        SelectGarden(true);
        SelectActions(false);
        _gardenDialog.SwitchToGarden();
    }

    public void OpenActions()
    {
        SelectGarden(false);
        SelectActions(true);
        _gardenDialog.SwitchToActions();
    }

    private void SelectGarden(bool selected)
    {
        // The SelectionButton is fetched on first use and cached.
        if (_selectionGarden == null) _selectionGarden = BtnGarden.GetComponent<SelectionButton>();
        BtnGarden.interactable = !selected;
        _selectionGarden.SetSelected(selected);
    }

    private void SelectActions(bool selected)
    {
        if (_selectionActions == null) _selectionActions = BtnActions.GetComponent<SelectionButton>();
        BtnActions.interactable = !selected;
        _selectionActions.SetSelected(selected);
    }
}
