/*
 * Lists pending versus results and, when one is claimed, swaps the list for the gain screen.
 * Claiming first deletes the result on the server. Only on success does it show the gain, which
 * credits gold, and remove the entry from VersusResultManager's shared list, the button group and
 * the screen. While the gain screen is up, a click, touch or back press closes it through
 * GlobalInputManager.
 */
using Com.Pelnerix.Dofuspets.Swagger.Api;
using Com.Pelnerix.Dofuspets.Swagger.Model;
using System.Linq;
using IO.Swagger.Client;
using UnityEngine;

[RequireComponent(typeof(SelectionButtonGroup))]
public class VersusResultPanel : MonoBehaviour
{
	public RectTransform List;
	
	public VersusResultFriend ResultPrefab;

	public GameObject ResultListPanel;
	public VersusResultGainPanel ResultGainPanel;
	public GameObject NoResultPanel;

	private SelectionButtonGroup _btnGroup;


	private void Awake()
	{
		_btnGroup = GetComponent<SelectionButtonGroup>();
		
		// Starts with the list visible and the gain screen hidden.
		HideGain();
	}

	private void OnEnable()
	{
		// Rows are rebuilt on each enable, so old rows and buttons are dropped first; the button
		// group is only initialised when at least one result exists.
		foreach (Transform child in List.transform)
		{
			Destroy(child.gameObject);
		}
		
		_btnGroup.Buttons.Clear();
		
		var results = VersusResultManager.Instance.Results();

		if (results.Count <= 0)
		{
			NoResultPanel.SetActive(true);
		}
		else
		{
			NoResultPanel.SetActive(false);
			
			results.ForEach(ToUi);
			_btnGroup.Init();
		}
	}


	private void OnDisable()
	{
		if (ResultGainPanel.gameObject.activeSelf)
		{
			// Leaving while the gain screen shows runs the same back action a tap would.
			GlobalInputManager.Instance.PlayBack();
		}
	}

	private void Update()
	{
		if (!ResultGainPanel.gameObject.activeSelf)
		{
			return;
		}

		bool mouseDown = Input.GetMouseButtonDown(0);
		bool touchDown = Input.touchCount > 0;

		// touchCount > 0 holds on every frame a finger is down, not only the first.
		if (mouseDown || touchDown)
		{
			GlobalInputManager.Instance.PlayBack();
		}
	}

	private void ToUi(VersusResult versus)
	{
		var uiFriend = Instantiate(ResultPrefab, List.transform, false);
		uiFriend.transform.localScale = Vector3.one;
		uiFriend.InitWith(versus);

		uiFriend.OnResult += () => ResultVersus(versus, uiFriend);
		
		var button = uiFriend.GetComponent<SelectionButton>();
		_btnGroup.Buttons.Add(button);
	}

	private void ResultVersus(VersusResult versus, Component friend)
	{
		DofusPetsApi.Instance.VersusResultDelete(versus.Uid)
			.OnSuccess(() =>
			{
				Debug.Log("Versus result deleted");
				ShowGain(versus);
				
				VersusResultManager.Instance.Results().Remove(versus);
				_btnGroup.Buttons.Remove(friend.GetComponent<SelectionButton>());
				Destroy(friend.gameObject);
				
				if (List.transform.childCount <= 0)
				{
					NoResultPanel.SetActive(true);
				}
			})
			.OnError(e =>
			{
				// On failure the result stays listed and a message box shows the error code.
				Debug.LogWarning("Unable to delete versus result : " + e.ErrorCode);
				
				var box = MessageBox2.Instance.Create(MessageBox2.BoxType.Default);
				box.Message.text = TranslationBase.Instance.GetTranslationFor("VersusResultError") + " (" + e.ErrorCode + ")";
				box.SetDefaultButton(UiMessageBoxController.Color.Red, TranslationBase.Instance.GetTranslationFor("OK"));
				box.ScrollIn();
			})
			.Call();
	}

	private void ShowGain(VersusResult versus)
	{
		ResultListPanel.SetActive(false);
		ResultGainPanel.InitWith(versus);
		ResultGainPanel.gameObject.SetActive(true);
		
		GlobalInputManager.Instance.OnBack(HideGain);
	}

	private void HideGain()
	{
		ResultListPanel.SetActive(true);
		ResultGainPanel.gameObject.SetActive(false);

		if (List.transform.childCount <= 0)
		{
			NoResultPanel.SetActive(true);
		}
	}
}
