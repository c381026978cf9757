/*
 * Runs the garden screen: picking a pet in the list shows it on the planet. The first pick appears
 * at once. Later picks play a reusable tween that hides the current pet, turns the planet and,
 * after one second, shows the newly selected one. A coroutine replays the stars clip at random
 * intervals, and the back input loads the main scene.
 */
using DG.Tweening;
using GAF.Core;
using System.Collections;
using UnityEngine;

public class GardenDialog : MonoBehaviour 
{
	public GardenPlanet     Planet;
	public GardenPetHandler Pet;
	public GardenList       List;
	public GAFBakedMovieClip Stars;

	private GardenListItem  _selectedItem;
	private Sequence        _planetRotateSequence;

	[HideInInspector]
	public GardenDialogMode Mode;


	private void                Awake()
	{
		GlobalInputManager  input = GlobalInputManager.Instance;
		if (input != null)
		{
			input.OnBack(BackDelegate);
		}
		// No pet is selected yet at this point, so only the mode is set.
		SwitchToGarden();

		List.OnSelected = OnPetSelected;
		// The callbacks at 0 and 1e-9 seconds make the hide happen just before the rotation.
		// SetAutoKill(false) with Pause keeps the sequence so it can be restarted on each later
		// selection.
		_planetRotateSequence = DOTween.Sequence()
			.InsertCallback(0f, () => Pet.Hide())
			.InsertCallback(1e-9f, () => Planet.Rotate())
			.InsertCallback(1f, () => Pet.InitWith(_selectedItem.Pet))
			.SetAutoKill(false)
			.Pause();
		StartCoroutine(PlayStars());
	}

	private void                BackDelegate()
	{
		SceneHandler.Load("Scenes/main");
	}
	
	public void                 SwitchToGarden()
	{
		Mode = GardenDialogMode.Garden;
		if (_selectedItem != null)
			Pet.InitWith(_selectedItem.Pet);
	}

	/// <summary>
	/// Needs a selection first, because _selectedItem is read without a null check.
	/// </summary>
	public void                 SwitchToActions()
	{
		Mode = GardenDialogMode.Actions;
		Pet.InitWith(_selectedItem.Pet);
	}

	private IEnumerator         PlayStars()
	{
		while (true)
		{
			Stars.gotoAndPlay(0);
			// The wait between star plays is drawn anew each time, between 5 and 10 seconds.
			yield return new WaitForSeconds(Random.Range(5f, 10f));
		}
	}
	
	private void                OnPetSelected(GardenListItem item)
	{
		// Clicks are ignored while the rotation plays, so _selectedItem cannot change before the
		// one-second callback reads it.
		if (_planetRotateSequence.IsPlaying())
			return;

		if (_selectedItem == null)
		{
			_selectedItem = item;
			_selectedItem.Select(true);
			Pet.InitWith(_selectedItem.Pet);
		}
		else
		{
			_selectedItem.Select(false);
			_selectedItem = item;
			_selectedItem.Select(true);

			_planetRotateSequence.Restart(true);
			Pelnerix.OMG.Audio.AudioManager.Play("event:/GUI/GUI_WorldTurn");
		}
	}
}
