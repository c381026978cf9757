/*
 * Switches the versus menu between three tabs, create, waiting and results, each made of a button
 * and a panel. Opening a tab plays its sound, marks its button selected and non-interactable,
 * deselects the other two and shows only its own panel. Enabling the menu turns pet gestures off
 * and opens the create tab. Disabling it turns gestures back on and clears all three selections.
 */
using Pelnerix.OMG.Audio;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(RectTransform))]
public class VersusMenuController : MonoBehaviour
{
	public Button    BtnCreate;
	public Button    BtnWaiting;
	public Button    BtnResults;
	public RectTransform PanelCreate;
	public RectTransform PanelWaiting;
	public RectTransform PanelResults;

	private SelectionButton _selectionCreate;
	private SelectionButton _selectionWaiting;
	private SelectionButton _selectionResults;

	private void Awake()
	{
		BtnCreate.onClick.AddListener(OpenCreate);
		BtnWaiting.onClick.AddListener(OpenWaiting);
		BtnResults.onClick.AddListener(OpenResults);
	}

	private void OnEnable()
	{
		PetGestures.Instance.Activate(false);
		// Each time the menu is shown it resets to the create tab, whichever tab was open when it
		// was hidden.
		OpenCreate();
	}

	private void OnDisable()
	{
		PetGestures.Instance.Activate(true);
		// Only the button states are cleared here and the panels keep their visibility, and the
		// next OnEnable selects the create tab again.
		SelectCreate(false);
		SelectWaiting(false);
		SelectResults(false);
	}

	public void OpenCreate()
	{
		AudioManager.Play("event:/GUI/GUI_ChooseOpponent");
		SelectCreate(true);
		SelectWaiting(false);
		SelectResults(false);

		PanelCreate.gameObject.SetActive(true);
		PanelWaiting.gameObject.SetActive(false);
		PanelResults.gameObject.SetActive(false);
	}

	public void OpenWaiting()
	{
		AudioManager.Play("event:/GUI/GUI_Challenge");
		SelectCreate(false);
		SelectWaiting(true);
		SelectResults(false);

		PanelCreate.gameObject.SetActive(false);
		PanelWaiting.gameObject.SetActive(true);
		PanelResults.gameObject.SetActive(false);
	}

	public void OpenResults()
	{
		AudioManager.Play("event:/GUI/GUI_Result");
		SelectCreate(false);
		SelectWaiting(false);
		SelectResults(true);

		PanelCreate.gameObject.SetActive(false);
		PanelWaiting.gameObject.SetActive(false);
		PanelResults.gameObject.SetActive(true);
	}

	private void SelectCreate(bool selected)
	{
		// The SelectionButton is looked up on first use and cached for later calls.
		if (_selectionCreate == null)
		{
			_selectionCreate = BtnCreate.GetComponent<SelectionButton>();
		}

		// The selected tab cannot be clicked again, so its sound and switch do not replay while it
		// is open.
		BtnCreate.interactable = !selected;
		_selectionCreate.SetSelected(selected);
	}

	private void SelectWaiting(bool selected)
	{
		if (_selectionWaiting == null)
		{
			_selectionWaiting = BtnWaiting.GetComponent<SelectionButton>();
		}

		BtnWaiting.interactable = !selected;
		_selectionWaiting.SetSelected(selected);
	}

	private void SelectResults(bool selected)
	{
		if (_selectionResults == null)
		{
			_selectionResults = BtnResults.GetComponent<SelectionButton>();
		}

		// The same lazy lookup and inverse interactable rule apply to all three tab helpers.
		BtnResults.interactable = !selected;
		_selectionResults.SetSelected(selected);
	}
}
