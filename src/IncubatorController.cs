/*
 * Drives the incubator screen: an editor tab where the player picks a breed, an evolution type and
 * a name and pays for a slot, and an incubator tab that browses the existing incubators. OnEnable
 * asks IncubatorManager to refresh, and OnIncubatorRefreshed then updates the slot icons and picks
 * a tab. NextIncubator and PreviousIncubator move _currentIncubatorIndex, and
 * RefreshCurrentIncubator redraws the egg, progress and name and restarts the countdown coroutine.
 * Payment goes through either an inventory item or a store button; both pass the OnPurchaseTrigger
 * confirmation before OnPurchaseSuccess creates the incubator on the server. Update plays random
 * egg shakes that come more often as hatching nears, and SendToGarden finishes a hatched
 * incubator.
 */
using DG.Tweening;
using IO.Swagger.Client;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Pelnerix.Purchasing;
using Com.Pelnerix.Dofuspets.Swagger.Api;
using Com.Pelnerix.Dofuspets.Swagger.Model;
using Com.Pelnerix.Haapi.Swagger.Api;
using Com.Pelnerix.Haapi.Swagger.Model;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;

public class IncubatorController : MonoBehaviour
{
	/// <summary>
	/// Set by the first instance to wake; the pet buttons and evolution buttons reach the
	/// controller through it.
	/// </summary>
	public static IncubatorController Instance;

	public InputField NameField;

	public SelectionButton EditorButton;
	public SelectionButton IncubatorButton;

	public GameObject EditorParent;
	public GameObject IncubatorParent;

	public Image FirstIncubatorImage;
	public Image SecondIncubatorImage;
	public Image ThirdIncubatorImage;

	public Sprite TofuEggSprite;
	public Sprite ChachaEggSprite;
	public Sprite BouneEggSprite;
	public Sprite DragonEggSprite;

	public Button LeftArrow;
	public Button RightArrow;

	public Image EggImage;
	public Image IncubatorPetFaceImage;

	public Slider IncubatorProgressBar;

	public Text IncubatorPetNameText;
	public Text IncubatorRemainingTimeText;
	public Text IncubatorIndexText;
	public Text IncubatorEndedIndexText;

	public GameObject IncubatorSlotParent;
	public GameObject PetParent;

	/// <summary>
	/// Breed and evolution chosen in the editor; their starting values match the buttons that are
	/// selected by default.
	/// </summary>
	private NetworkDrarovioType _petType = NetworkDrarovioType.Tofu;
	private EvolutionType _evolutionType = EvolutionType.Normal;
	private GameObject _loadingCanvas;
	private long _orderId;

	public List<IncubatorEvolutionButton> EvolutionButtons = new List<IncubatorEvolutionButton>();

	public Button BuyButton;

	public PetAnimationHandler PetAnimationHandler;

	public Text PriceText;

	/// <summary>
	/// -1 means no incubator is shown yet; Update and RefreshShakeDuration do nothing until
	/// SelectIncubator moves it to 0.
	/// </summary>
	private int _currentIncubatorIndex = -1;
	/// <summary>
	/// Last valid index, count - 1; it is -1 when there are no incubators.
	/// </summary>
	private int _maxIndex;

	private readonly PetDataController _fakePet = new PetDataController();

	private Coroutine _currentUpdateTimeCoroutine;

	private const float MinShakeDuration = 2f;
	private const float MaxShakeDuration = 8f;

	/// <summary>
	/// Time.time at which the next egg shake may start; 0 lets the first shake play on the first
	/// Update after an incubator is shown.
	/// </summary>
	private float _nextEggShakeTime = 0;


	#region MonoBehaviour

	private void Awake()
	{
		// A second controller destroys itself, so Instance keeps pointing at the first one.
		if (Instance != null)
		{
			Destroy(gameObject);
			return;
		}

		Instance = this;
	}

	private void OnEnable()
	{
		// Slot icons stay hidden until the asynchronous refresh reports the real incubator count.
		FirstIncubatorImage.gameObject.SetActive(false);
		SecondIncubatorImage.gameObject.SetActive(false);
		ThirdIncubatorImage.gameObject.SetActive(false);

		SetPetAnimation();

		RefreshIncubator();

		InitIAP();

		// The back input closes the whole screen; pet gestures are paused while it is open and
		// turned back on in OnDisable.
		GlobalInputManager.Instance.OnBack(() => Destroy(gameObject));
		PetGestures.Instance.Activate(false);
	}

	private void RefreshIncubator()
	{
		IncubatorManager.Instance.Refresh(OnIncubatorRefreshed);
	}

	private void OnDisable()
	{
		// Stops the countdown so it does not keep writing text while the screen is hidden.
		if (_currentUpdateTimeCoroutine != null)
			StopCoroutine(_currentUpdateTimeCoroutine);

		PetGestures.Instance.Activate(true);
	}


	private void OnIncubatorRefreshed()
	{
		//refresh incubator count
		int count = IncubatorManager.Instance.Incubators().Count;
		// Three or more incubators disable buying and show the incubator tab; none forces the
		// editor tab; one or two leave the current tab as it is.
		_maxIndex = count - 1;
		RefreshIncubatorCountDisplay(count);
		//refresh creation pet edition
		if (count >= 3)
		{
			BuyButton.interactable = false;
			SelectIncubator();
		}
		else if (count == 0)
		{
			SelectEditor();
		}
	}
	private void RefreshIncubatorCountDisplay(int count)
	{
		// The incubator tab can only be opened when at least one incubator exists.
		IncubatorButton.GetComponent<Button>().interactable = count > 0;
		_maxIndex = count - 1;
		List<Com.Pelnerix.Dofuspets.Swagger.Model.Incubator> incubators = IncubatorManager.Instance.Incubators();
		// Arrows appear only when there is something to cycle through, that is two or more
		// incubators.
		LeftArrow.gameObject.SetActive(incubators.Count > 1);
		RightArrow.gameObject.SetActive(incubators.Count > 1);
		// Each of the three slot images shows the face of the incubator at its position and is
		// hidden when that position is empty.
		if (incubators.Count > 0)
		{
			FirstIncubatorImage.gameObject.SetActive(true);
			FirstIncubatorImage.sprite = GetPetSpriteFromIncubator(incubators[0]);
		}
		else
		{
			FirstIncubatorImage.gameObject.SetActive(false);
		}
		if (incubators.Count > 1)
		{
			SecondIncubatorImage.gameObject.SetActive(true);
			SecondIncubatorImage.sprite = incubators.Count <= 1 ? null : GetPetSpriteFromIncubator(incubators[1]);
		}
		else
		{
			SecondIncubatorImage.gameObject.SetActive(false);
		}
		if (incubators.Count > 2)
		{
			ThirdIncubatorImage.gameObject.SetActive(true);
			ThirdIncubatorImage.sprite = incubators.Count <= 2 ? null : GetPetSpriteFromIncubator(incubators[2]);
		}
		else
		{
			ThirdIncubatorImage.gameObject.SetActive(false);
		}
	}

	private Sprite GetPetSpriteFromIncubator(Com.Pelnerix.Dofuspets.Swagger.Model.Incubator incubator)
	{
		return UiFriendUtils.PetIconFace(incubator.Breed.GetValueOrDefault(), incubator.Type.GetValueOrDefault());

	}

	/// <summary>
	/// Maps the chosen evolution to the translation key shown in the confirmation box; an unmapped
	/// value gives null.
	/// </summary>
	private string GetPetTypeDesc()
	{
		switch (_evolutionType)
		{
			case EvolutionType.Dirty:
				return "IDENTITY_DIRTY";
			case EvolutionType.Fat:
				return "IDENTITY_FAT";
			case EvolutionType.Normal:
				return "IDENTITY_NEUTRAL";
			case EvolutionType.Evil:
				return "IDENTITY_BRAK";
			case EvolutionType.Reflection:
				return "IDENTITY_BONTA";
			case EvolutionType.Gorgeous:
				return "IDENTITY_CHARMING";
		}
		return null;
	}

	#endregion

	/// <summary>
	/// Called after payment is confirmed, whether by the store or by spending an inventory item.
	/// </summary>
	private void OnPurchaseSuccess()
	{
		Debug.Log("Purchase success !");
		// An empty name field gets a generated name; a typed name is trimmed.
		string petName = string.IsNullOrEmpty(NameField.text) ? NameGenerator.GenPetName() : NameField.text.Trim();


		// The incubation start is the local time at the moment of the call; RemainingTime counts
		// from this date.
		DofusPetsApi.Instance.IncubatorCreate((int)_petType, (int)_evolutionType, petName, DateTime.Now)
			.OnSuccess(delegate (Com.Pelnerix.Dofuspets.Swagger.Model.Incubator result)
			{
				// Re-running InitIAP updates the price text and listeners, since the inventory
				// quantity may have changed.
				InitIAP();
				RefreshIncubator();
			})
			.OnError(delegate (ApiException e)
			{
				Debug.LogWarning("Unable to load incubators : " + e.ErrorCode + " > " + e.ErrorContent);
				var msgBox = MessageBox2.Instance.Create();
				msgBox.Message.text = TranslationBase.Instance.GetTranslationFor("IncubatorCreatePetError") + ' ' + e.ErrorCode;
				msgBox.AddButton(UiMessageBoxController.Color.Red, TranslationBase.Instance.GetTranslationFor("OK"), null);
				msgBox.ScrollIn();
			})
			.Call();
	}

	/// <summary>
	/// Tells every evolution button to redraw its face for the new breed before the breed is
	/// stored.
	/// </summary>
	public void SelectPetType(NetworkDrarovioType networkDrarovioType)
	{
		EvolutionButtons.ForEach((IncubatorEvolutionButton a) => a.SetPetType(networkDrarovioType));
		_petType = networkDrarovioType;
	}

	public void SelectEvolutionType(EvolutionType evolutionType)
	{
		_evolutionType = evolutionType;
	}

	public void OnGenerateRandomName()
	{
		NameField.text = NameGenerator.GenPetName();
	}

	public void InitIAP()
	{
		GetHaapiArticle();
	}

	/// <summary>
	/// Fetches the shop article for the incubator slot; InitializeIapButton runs only on success.
	/// </summary>
	private void GetHaapiArticle()
	{
		PelnerixApi.Instance.GetArticleByKey((new List<string> { "com.pelnerix.dofuspets.incubatorslot" }))
			.OnSuccess(InitializeIapButton)
			.Call();
	}

	/// <summary>
	/// Wires the buy button in one of three ways: spend an owned slot item, reuse an existing store
	/// component, or add and configure a new one.
	/// </summary>
	private void InitializeIapButton(RShopApi<List<ShopArticle>> result)
	{
		ShopArticle article = result.Data.FirstOrDefault();
		if (article == null)
			return;

		string key = article.Key;
		Product product = PelnerixIapButton.PelnerixIapButtonStoreManager.Instance.GetProduct(key);
		// Without a purchasable store product, the button keeps whatever listeners it already had.
		if (product == null || !product.availableToPurchase)
		{
			Debug.LogWarning("No IAP product for article " + key);
			return;
		}

		// InitIAP runs on every enable and after each creation, so old listeners are cleared first
		// to avoid running a purchase twice.
		BuyButton.onClick.RemoveAllListeners();

		int slotItemId = PetSettingsHandler.Instance.PetSettings.IncubatorItemId;
		// An owned slot item takes priority over paying: the price shows the quantity, for example
		// "x 2", and confirming removes one item before creating the incubator.
		if (Inventory.Instance.HasItem(slotItemId))
		{
			PriceText.text = "x " + Inventory.Instance.GetItemQuantity(slotItemId);
			BuyButton.onClick.AddListener(() => OnPurchaseTrigger(() =>
			{
				Inventory.Instance.RemoveItem(slotItemId, 1);
				OnPurchaseSuccess();
			})
			);
		}
		else if (BuyButton.gameObject.GetComponent<PelnerixIapButton>())
		{
			// The store button's own listener went with the others: it is joined again.
			BuyButton.onClick.AddListener(BuyButton.gameObject.GetComponent<PelnerixIapButton>().OnClic);
		}
		else
		{
			// Store purchases also go through OnPurchaseTrigger first and end in
			// OnPurchaseSuccess.
			PelnerixIapButton pelnerixIapButton = BuyButton.gameObject.AddComponent<PelnerixIapButton>();
			pelnerixIapButton.OnPurchaseSuccess = OnPurchaseSuccess;
			pelnerixIapButton.Article = article;
			pelnerixIapButton.ProductId = key;
			pelnerixIapButton.PrePurchaseAction = OnPurchaseTrigger;
			pelnerixIapButton.OnPurchaseCompleteText = "IncubatorCreatePet";
			// The price is the localized amount with two decimals followed by the currency code,
			// for example 4.99 and EUR give "4.99EUR".
			PriceText.text = product.metadata.localizedPrice.ToString("n2") + product.metadata.isoCurrencyCode;
		}
	}

	/// <summary>
	/// Shows a yes/no box listing the breed, identity and name on separate lines; only YES runs
	/// onSuccess, and NO is the default button.
	/// </summary>
	private void OnPurchaseTrigger(Action onSuccess)
	{
		string petName = string.IsNullOrEmpty(NameField.text) ? NameGenerator.GenPetName() : NameField.text.Trim();

		UiMessageBoxController box = MessageBox2.Instance.Create();
		string petTypeStr = TranslationBase.Instance.GetTranslationFor(Enum.GetName(typeof(NetworkDrarovioType), _petType));
		petTypeStr += '\n' + TranslationBase.Instance.GetTranslationFor(GetPetTypeDesc());
		petTypeStr += '\n' + petName;
		box.Message.text = TranslationBase.Instance.GetTranslationFor("INCUBATOR_CONFIRMATION", petTypeStr);
		box.AddButton(UiMessageBoxController.Color.Green, TranslationBase.Instance.GetTranslationFor("YES"), delegate ()
		{
			onSuccess();
		});
		box.SetDefaultButton(UiMessageBoxController.Color.Red, TranslationBase.Instance.GetTranslationFor("NO"), null);
		box.ScrollIn();
	}

	#region Button Action

	public void SelectEditor()
	{
		EditorButton.SetSelected(true);
		IncubatorButton.SetSelected(false);

		EditorParent.SetActive(true);
		IncubatorParent.SetActive(false);
	}

	public void SelectIncubator()
	{
		IncubatorButton.SetSelected(true);
		EditorButton.SetSelected(false);

		EditorParent.SetActive(false);
		IncubatorParent.SetActive(true);

		// The first time the tab opens, NextIncubator moves the index from -1 to 0.
		if (_currentIncubatorIndex == -1)
			NextIncubator();
	}

	/// <summary>
	/// Wraps below zero to the last incubator, so with 3 incubators index 0 goes to 2.
	/// </summary>
	public void PreviousIncubator()
	{
		_currentIncubatorIndex--;
		if (_currentIncubatorIndex < 0)
		{
			_currentIncubatorIndex = IncubatorManager.Instance.Incubators().Count - 1;
		}

		RefreshCurrentIncubator();
	}

	/// <summary>
	/// Wraps past _maxIndex back to 0, so with 3 incubators index 2 goes to 0.
	/// </summary>
	public void NextIncubator()
	{
		_currentIncubatorIndex++;
		if (_currentIncubatorIndex > _maxIndex)
		{
			_currentIncubatorIndex = 0;
		}
		RefreshCurrentIncubator();
	}

	/// <summary>
	/// Updates the countdown text once per second with a small punch animation, and stops itself
	/// once the incubator has ended.
	/// </summary>
	private IEnumerator UpdateTime(Com.Pelnerix.Dofuspets.Swagger.Model.Incubator incubator)
	{
		while (true)
		{
			if (incubator.Ended())
				yield break;
			var remainingTime = incubator.RemainingTime();
			IncubatorRemainingTimeText.text = TranslationBase.Instance.GetTranslationFor("FormatedDayHourMinuteSecond", remainingTime.Days, remainingTime.Hours, remainingTime.Minutes, remainingTime.Seconds);
			IncubatorRemainingTimeText.transform.DOPunchScale(Vector3.one * 0.05f, 0.25f, 10, 1);
			yield return new WaitForSeconds(1);
		}
	}

	public void SendToGarden()
	{
		// The loading canvas is removed in the OK handler after success or in the error handler.
		_loadingCanvas = Instantiate(GameHandler.Instance.GenericLoadingCanvas);
		var incubators = IncubatorManager.Instance.Incubators();
		if (incubators.Count == 0)
			return;
		var incubator = incubators[_currentIncubatorIndex];
		DofusPetsApi.Instance.IncubatorFinish(incubator.Uid)
			.OnSuccess(() =>
			{
				// Unlocks stage 4 of this breed and evolution type for the user, then saves the
				// account.
				User.Instance.UnlockEvolution(incubator.Breed.GetValueOrDefault(), 4, incubator.Type.GetValueOrDefault());
				SaveManager.Instance.SaveAccount();
				var msgBox = MessageBox2.Instance.Create();
				msgBox.Message.text = TranslationBase.Instance.GetTranslationFor("IncubatorSentPet");
				msgBox.AddButton(UiMessageBoxController.Color.Green, TranslationBase.Instance.GetTranslationFor("OK"), delegate ()
				{
					// The index goes back to 0 before the refresh, because the finished incubator
					// leaves the list and the old index may be past its end.
					_currentIncubatorIndex = 0;
					IncubatorManager.Instance.Refresh(() =>
					{
						OnIncubatorRefreshed();
						RefreshCurrentIncubator();
					});
					Destroy(_loadingCanvas);
				});
				msgBox.ScrollIn();
			})
			.OnError(delegate (ApiException e)
			{
				Debug.LogWarning("Unable to send garden : " + e.ErrorCode + " > " + e.ErrorContent);
				var msgBox = MessageBox2.Instance.Create();
				msgBox.Message.text = TranslationBase.Instance.GetTranslationFor("IncubatorSentPetError") + ' ' + e.ErrorCode;
				msgBox.AddButton(UiMessageBoxController.Color.Red, TranslationBase.Instance.GetTranslationFor("OK"), null);
				msgBox.ScrollIn();
				Destroy(_loadingCanvas);
			})
			.Call();
	}

	#endregion

	/// <summary>
	/// Redraws the selected incubator; it expects _currentIncubatorIndex to be within the list
	/// whenever the list is not empty.
	/// </summary>
	private void RefreshCurrentIncubator()
	{
		var incubators = IncubatorManager.Instance.Incubators();
		if (incubators.Count == 0)
		{
			return;
		}

		var incubator = incubators[_currentIncubatorIndex];
		// Progress runs from 0 at creation to 1 at the end; with half the duration left it is 0.5,
		// giving an egg scale of 0.6, and a finished egg is scaled 0.7.
		float percentage = incubator.Ended() ? 1 : 1 - (float)incubator.RemainingTime().TotalSeconds / IncubatorExtension.TotalSecondsDuration;
		EggImage.transform.localScale = Vector3.one * 0.5f + Vector3.one * 0.2f * percentage;
		EggImage.sprite = GetEggSpriteFromBreed(incubator.Breed.GetValueOrDefault());
		IncubatorPetFaceImage.sprite = GetPetSpriteFromIncubator(incubator);
		IncubatorProgressBar.value = percentage;

		IncubatorPetNameText.text = incubator.Name;

		// Only one countdown runs at a time; the previous incubator's coroutine is stopped before
		// a new one starts.
		if (_currentUpdateTimeCoroutine != null)
			StopCoroutine(_currentUpdateTimeCoroutine);
		_currentUpdateTimeCoroutine = StartCoroutine(UpdateTime(incubator));
		IncubatorIndexText.text = (_currentIncubatorIndex + 1).ToString();
		// A finished incubator hides the egg slot and shows the animated pet, ready to be sent to
		// the garden.
		if (incubator.Ended())
		{
			IncubatorSlotParent.SetActive(false);
			PetParent.SetActive(true);
			IncubatorEndedIndexText.text = (_currentIncubatorIndex + 1).ToString();
			SetPetAnimation(incubator);
		}
		else
		{
			IncubatorSlotParent.SetActive(true);
			PetParent.SetActive(false);
		}
	}

	/// <summary>
	/// With no incubator, default evolution and breed values are used; with one, its breed and type
	/// drive the preview.
	/// </summary>
	void SetPetAnimation(Com.Pelnerix.Dofuspets.Swagger.Model.Incubator incubator = null)
	{
		_fakePet.PetData = new PetData();
		// don't want the same animations as egg here
		_fakePet.PetData.Age = 3;
		_fakePet.PetData.EvolutionTypeId = incubator != null ? incubator.Type.GetValueOrDefault() : 1;
		_fakePet.PetData.DrarovioTypeId = incubator != null ? incubator.Breed.GetValueOrDefault() : 0;

		PetAnimationHandler.Enabled = true;
		PetAnimationHandler.PlugToData(_fakePet);
		PetAnimationHandler.RefreshScaleByEvolutionType();
		// We force the first static animation after that
		PetAnimationHandler.UpdateStaticAnim();
		PetAnimationHandler.ResetStaticAnim();
	}

	/// <summary>
	/// Unknown breeds give a null sprite.
	/// </summary>
	private Sprite GetEggSpriteFromBreed(int breedId)
	{
		if (breedId == (int)NetworkDrarovioType.Chacha)
			return ChachaEggSprite;

		if (breedId == (int)NetworkDrarovioType.Bone)
			return BouneEggSprite;
		if (breedId == (int)NetworkDrarovioType.Dragon)
			return DragonEggSprite;
		if (breedId == (int)NetworkDrarovioType.Tofu)
			return TofuEggSprite;
		return null;
	}

	/// <summary>
	/// Schedules the next shake 2 to (8 - 4 × progress) seconds ahead: a fresh egg waits 2 to 8
	/// seconds, a finished one 2 to 4.
	/// </summary>
	private void RefreshShakeDuration()
	{
		if (_currentIncubatorIndex < 0)
		{
			return;
		}

		var incubators = IncubatorManager.Instance.Incubators();
		if (incubators.Count == 0)
		{
			return;
		}

		var incubator = incubators[_currentIncubatorIndex];
		float percentage = incubator.Ended() ? 1 : 1 - (float)incubator.RemainingTime().TotalSeconds / IncubatorExtension.TotalSecondsDuration;
		_nextEggShakeTime = Time.time + UnityEngine.Random.Range(MinShakeDuration, MaxShakeDuration - percentage * 4f);
	}

	private void Update()
	{
		if (_currentIncubatorIndex < 0)
		{
			return;
		}

		// Waits until the scheduled time, then schedules the next shake before playing this one.
		if (_nextEggShakeTime > Time.time)
		{
			return;
		}
		RefreshShakeDuration();

		var incubators = IncubatorManager.Instance.Incubators();
		if (incubators.Count == 0)
		{
			return;
		}

		var incubator = incubators[_currentIncubatorIndex];
		float _percentage = incubator.Ended() ? 1 : 1 - (float)incubator.RemainingTime().TotalSeconds / IncubatorExtension.TotalSecondsDuration;
		var rect = EggImage.GetComponent<RectTransform>();

		// About one shake in five is a scale shake; the others rock the egg back, forward and
		// upright, with a slightly larger angle as progress grows.
		if (UnityEngine.Random.Range(0f, 1f) < 0.2f)
		{
			rect.DOShakeScale(0.2f + UnityEngine.Random.Range(0.1f, 0.5f), 0.05f + UnityEngine.Random.Range(0.025f, 0.05f)).Play();
		}
		else
		{
			DOTween.Sequence()
				.Append(rect.DORotate(Vector3.back * UnityEngine.Random.Range(2, 4f + _percentage), 0.1f))
				.Append(rect.DORotate(Vector3.forward * UnityEngine.Random.Range(2, 4f + _percentage), 0.2f))
				.Append(rect.DORotate(Vector3.zero, 0.1f));
		}
	}
}
