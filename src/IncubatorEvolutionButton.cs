/*
 * A button for one evolution type in the editor. A static field holds the selected button, so
 * choosing one deselects the previous one and passes the type to IncubatorController; SetPetType
 * redraws its face for the chosen breed.
 */
using UnityEngine;
using UnityEngine.UI;

public class IncubatorEvolutionButton : MonoBehaviour
{
	public Image PetImage;
	public Image SelectedImage;
	public EvolutionType EvolutionType;

	/// <summary>
	/// Shared by every instance, so at most one evolution button is shown as selected.
	/// </summary>
	private static  IncubatorEvolutionButton _selectedPetButton;
	private void Awake()
	{
		GetComponent<Button>().onClick.AddListener(OnClick);
	}
	private void OnClick()
	{
		// Clicking the selected button again does nothing.
		if (_selectedPetButton == this)
			return;
		if (_selectedPetButton != null)
		{
			_selectedPetButton.SetSelected(false);
		}

		_selectedPetButton = this;
		SetSelected(true);
		IncubatorController.Instance.SelectEvolutionType(EvolutionType);
	}

	public void SetPetType(NetworkDrarovioType networkDrarovioType)
	{
		PetImage.sprite = UiFriendUtils.PetIconFace((int)networkDrarovioType, (int)EvolutionType);
	}

	public void SetSelected(bool select)
	{
		SelectedImage.gameObject.SetActive(select);
	}
}
