/*
 * A breed button in the editor. Like the evolution buttons, a static field keeps one selected at a
 * time and passes the breed to IncubatorController; the Tofu button selects itself on wake,
 * matching the controller's default breed.
 */
using UnityEngine;
using UnityEngine.UI;

public class IncubatorPetButton : MonoBehaviour
{
	public Image SelectedImage;
	public NetworkDrarovioType PetType;

	private Color _defaultCOlor;
	private static IncubatorPetButton _selectedPetButton;
	private void Awake()
	{
		// The inspector color is kept as the unselected look; selection switches it to white.
		_defaultCOlor = SelectedImage.color;
		GetComponent<Button>().onClick.AddListener(OnClic);
		if (PetType == NetworkDrarovioType.Tofu)
		{
			OnClic();
		}
	}

	private void OnClic()
	{
		if (_selectedPetButton == this)
			return;
		if (_selectedPetButton != null)
		{
			_selectedPetButton.SetSelected(false);
		}
		_selectedPetButton = this;
		SetSelected(true);
		IncubatorController.Instance.SelectPetType(PetType);
	}

	public void SetSelected(bool select)
	{
		SelectedImage.color = !select ? _defaultCOlor : Color.white;
	}
}
