/*
 * Builds one selectable button per mini-game in the library, labelled with its logo and translated
 * name. When a button becomes selected, it plays a panel sound and raises OnGameSelected with that
 * game.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(SelectionButtonGroup))]
public class VersusCreateGamePanel : MonoBehaviour
{
	public RectTransform      List;
	public VersusCreateGameButton GameButtonPrefab;

	public event Action<MiniGame> OnGameSelected;

	private SelectionButtonGroup _btnGroup;

	private void Awake()
	{
		_btnGroup = GetComponent<SelectionButtonGroup>();
	}

	private void Start()
	{
		MiniGameLibrary.Instance.MiniGameList.MiniGameInfosList.ForEach(AddToList);
		
		// Init runs only after every button has been added to the group's Buttons list.
		_btnGroup.Init();
	}

	void AddToList(MiniGame game)
	{
		var gameButton = Instantiate(GameButtonPrefab, List.transform, false);
		gameButton.transform.localScale = Vector3.one;
		gameButton.Icon.sprite = game.Logo;
		// The translation key comes from the id, so id 3 gives "mini_game_3".
		gameButton.Name.text = TranslationBase.Instance.GetTranslationFor("mini_game_" + game.Id);
		
		var btnSelect = gameButton.GetComponent<SelectionButton>();
		_btnGroup.Buttons.Add(btnSelect);

		btnSelect.OnSelect += () =>
		{
			Pelnerix.OMG.Audio.AudioManager.Play("event:/GUI/GUI_Panel");
			
			if (OnGameSelected != null)
			{
				OnGameSelected(game);
			}
		};
	}
}
