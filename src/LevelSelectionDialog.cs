/*
 * Builds one button per mini-game level under this RectTransform, starring and enabling the levels
 * up to CurrentLevel, and marks the selected level through a child named img_selected.
 * PlayLevelUpFeedback is a coroutine that advances the selection by one and plays scale, bounce
 * and shake tweens, waiting for each to finish. When the selection is at index 9 it animates the
 * gift button instead and spawns the spin wheel prefab. CurrentLevel must be set before InitStars,
 * because it decides which buttons are enabled and which one is selected.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class LevelSelectionDialog : MonoBehaviour
{
	public GameObject ButtonPrefab;
	public GameObject WinParticlePrefab;
	public Texture2D GiftTexture;
	public Texture2D FullStarTexture;
	[HideInInspector] public GameObject GiftGameObject;
	public GameObject SpinWheelPrefab;

	private RectTransform _starsPanel;
	/// <summary>
	/// Zero-based index of the highest unlocked level.
	/// </summary>
	[HideInInspector] public int CurrentLevel;
	private int _selectedLevel;
	private readonly List<Button> _buttons = new List<Button>();

	public int SelectedLevel
	{
		get { return _selectedLevel; }
	}

	// Use this for initialization
	private void Start()
	{
		_selectedLevel = CurrentLevel;
	}

	public void InitStars()
	{
		_starsPanel = GetComponent<RectTransform>();
		
		Sprite star = DrarovioUtils.CreateSpriteFromTexture(FullStarTexture);

		// Example: with 12 levels and CurrentLevel 3, buttons 0 to 3 show the star and are
		// clickable, buttons 4 to 11 are disabled, and the labels read 1 to 12.
		for (int i = 0; i < PetSettingsHandler.Instance.PetSettings.MaxMiniGameLevels; i++)
		{
			GameObject button = Instantiate(ButtonPrefab);
			button.name = "btn_level" + i;
			Button btn = button.GetComponent<Button>();
			// Button index 9 gets the gift sprite. If that level is also unlocked, the star sprite
			// below replaces it.
			if (i == 9)
			{
				button.GetComponent<Image>().sprite = DrarovioUtils.CreateSpriteFromTexture(GiftTexture);
				GiftGameObject = button;
			}

			if (i <= CurrentLevel)
			{
				button.GetComponent<Image>().sprite = star;
			}
			else
			{
				btn.interactable = false;
			}

			// The loop variable is copied so each listener captures its own level rather than the
			// shared counter.
			int level = i;

			btn.onClick.AddListener(() => SelectLevel(level));

			button.GetComponentInChildren<Text>().text = (i + 1).ToString();
			btn.transform.SetParent(_starsPanel, false);
			button.transform.localScale = Vector3.one;
			_buttons.Add(btn);
			
			// Selecting only after the button is added to _buttons lets SetSelectedImageOn find
			// it.
			if (i == CurrentLevel)
			{
				SelectLevel(CurrentLevel);
			}
		}
	}

	/// <summary>
	/// Animates the button after the selected one, or the gift button when level 9 is selected.
	/// Each step waits for its tween to complete.
	/// </summary>
	public IEnumerator PlayLevelUpFeedback()
	{
		Image img;
		Tweener doScale;
		Button btn;
		Sprite star = DrarovioUtils.CreateSpriteFromTexture(FullStarTexture);
		if (_selectedLevel == 9)
		{
			img = GiftGameObject.GetComponent<Image>();
			doScale = img.transform.DOScale(0, 0.2f);
			btn = GiftGameObject.GetComponent<Button>();
		}
		else
		{
			// _selectedLevel + 1 must be below the button count, otherwise the indexing throws.
			btn = _buttons[_selectedLevel + 1];
			SelectLevel(_selectedLevel + 1);
			img = btn.GetComponent<Image>();
			((RectTransform) btn.transform.Find("effects")).gameObject.SetActive(true);
			img.transform.localScale = Vector3.one * 0.1f;
			doScale = img.transform.DOScale(0.75f, 0.2f);
		}

		bool passed2 = false;
		Tweener doScaleButton = btn.transform.DOScale(1.05f, 0.2f);
		// The flag is set on completion, and the loop below yields one frame at a time until it
		// is.
		doScaleButton.OnComplete(() => { passed2 = true; doScaleButton.Complete(); });

		while (passed2 == false)
		{
			yield return null;
		}

		bool passed = false;
		// Eight yoyo loops of 0.1 s give four up-and-down bounces of 5 units, lasting 0.8 s in
		// all.
		Tweener doMove = btn.transform.DOBlendableMoveBy(Vector3.up * 5, 0.1f).SetLoops(8, LoopType.Yoyo);
		doMove.OnComplete(() => { passed = true; doMove.Complete(); });
		while (passed == false)
		{
			yield return null;
		}

		if (_selectedLevel != 9)
			img.sprite = star;
		// Waits for the sprite scale tween started at the top if it is still running.
		while (doScale.IsActive() && !doScale.IsComplete())
		{
			yield return null;
		}

		// BroadcastMessage reaches this object and all of its children.
		BroadcastMessage("LaunchShakeCameraGood");
		passed = false;
		Tweener doShakeScale = btn.transform.DOShakeScale(1, 5f, 1, 30).SetEase(Ease.OutQuart);
		doShakeScale.OnComplete(() => { passed = true; doShakeScale.Complete(); });
		while (passed == false)
		{
			yield return null;
		}

		if (_selectedLevel == 9)
		{
			SpawnSpinWheel();

			Tweener scaleTween = img.transform.DOScale(1, 0.2f);
			scaleTween.OnComplete(() =>
			{
				scaleTween.Complete();
			});
		}

		// The particle instance is destroyed 5 seconds after it is spawned.
		Destroy(Instantiate(WinParticlePrefab), 5);
	}

	private void SpawnSpinWheel()
	{
		GameObject spinWheel = Instantiate(SpinWheelPrefab);
	}

	private void SelectLevel(int i)
	{
		// The old highlight is turned off before _selectedLevel changes, because
		// SetSelectedImageOn acts on the current index.
		if (_selectedLevel != i)
		{
			SetSelectedImageOn(false);
		}
		_selectedLevel = i;
		Debug.Log("Selected level = " + _selectedLevel);
		SetSelectedImageOn(true);
	}

	private void SetSelectedImageOn(bool on)
	{
		// An index with no button, for example before InitStars has run, is ignored.
		if (_buttons.Count <= _selectedLevel)
			return;
		Button btn = _buttons[_selectedLevel];
		btn.transform.Find("img_selected").gameObject.SetActive(on);
		// Selecting a level also makes its button clickable, so a level reached through
		// PlayLevelUpFeedback becomes interactive.
		btn.interactable = true;
	}
}
