/*
 * Drives a scripted first-run tutorial scene: the player picks one of three eggs, hatches it,
 * names the pet, is walked through the gauges, menu, feeding, poo, washing, shop and gift, and the
 * run ends by creating the pet on the server. Each step calls Tutos.Instance.Spawn with a message
 * index and passes the next step method (or a lambda calling it) as the third argument, so control
 * moves through the methods as a callback chain rather than a loop. The fields _selectedEgg, _pet,
 * _petName, _poo and _dirtyParticle carry state between steps; later steps use _selectedEgg, _pet
 * or _petName, so those must be set first. Both skipping and finishing go through OnTutoEnd, which
 * marks tutorial 0 as done, saves, and loads another scene.
 */
using System;
using System.Collections;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Pelnerix.OMG.Audio;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using GAF.Core;
using Com.Pelnerix.Dofuspets.Swagger.Model;
using TouchScript.Gestures;

public partial class TutorialSceneHandler : MonoBehaviour
{
	/// <summary>
	/// GAF sequence name given to all three eggs before they are shown.
	/// </summary>
	private const string EggStatic = "Statique_Oeuf";
	public GameObject EggContainer;
	public GameObject Giftcontainer;
	public TutoShop CanvasShop;
	public TutoMoney PanelMoney;
	public TutoMenu PanelMenu;
	public TutoGauges PanelGauges;
	public RectTransform EvolutionPanel;
	public TutorialHandController HandController;
	public GameObject PooPrefab;
	public GameObject DirtyPrefab;
	public GameObject BubblePrefab;
	public GameObject GiftPrefab;

	/// <summary>
	/// The three eggs are created in Start and repositioned and re-enabled by eta.
	/// </summary>
	private GameObject _egg01;
	private GameObject _egg02;
	private GameObject _egg03;
	private GameObject _dirtyParticle;
	/// <summary>
	/// The egg the player chose; the hatch, the pet's breed and the server creation all read its
	/// TutoEgg component.
	/// </summary>
	private GameObject _selectedEgg;
	private GameObject _pet;
	/// <summary>
	/// Holds the validated name from PetNameBox; it can be whitespace only, since only null or
	/// empty is rejected.
	/// </summary>
	private string _petName;
	private GameObject _poo;
	private bool secondChoice = false;

	[Header("FX")]
	public ParticleSystem kamaFX;
	public GameObject _eggSplosionFX01;
	public GameObject _eggSplosionFX02;
	public GameObject _eggSplosionFX03;
	public ParticleSystem LifeGauge;
	public ParticleSystem HappyGauge;
	public ParticleSystem HungryGauge;
	public ParticleSystem EnergyGauge;

	/// <summary>
	/// Builds the initial scene with everything hidden, then starts the first two tutorial
	/// messages, which lead into EggAppear.
	/// </summary>
	private void Start()
	{
		// Sets tutorial 0 as the current one. OnTutoEnd adds the same id to
		// User.Instance.Tutorials when the scene is left.
		User.Instance.SetTutorial(0);
		// Fades the coin sprite to zero almost instantly so it stays hidden until SpawnKamas fades
		// it in.
		kamaFX.GetComponentInChildren<SpriteRenderer>().DOFade(0f, 0.01f);

		if (GlobalInputManager.Instance != null)
		{
			// Lets the back input open the skip prompt during the tutorial.
			GlobalInputManager.Instance.OnBack(SkipTutorial);
		}

		StartCoroutine(AudioManager.Get().NotifyStateEnter("Tutorial"));

		var eggBoon = PetTypeManager.Instance.GetDrarovioType(NetworkDrarovioType.BOON);
		var eggChacha = PetTypeManager.Instance.GetDrarovioType(NetworkDrarovioType.CHACHA);
		var eggTofu = PetTypeManager.Instance.GetDrarovioType(NetworkDrarovioType.TOFU);

		var eggPrefab01 = AnimationResourceLibrary.Instance.GetEggAnimation(eggBoon);
		// Eggs sit left, centre and right at x = -1.5, 0 and 1.5; the side eggs are slightly lower
		// and at z = -0.1.
		this._egg01 = Instantiate(eggPrefab01, Vector3.zero, Quaternion.identity, EggContainer.transform);
		this._egg01.transform.localScale = new Vector3(0.008f, 0.008f, 0.008f);
		this._egg01.transform.localPosition = new Vector3(-1.5f, -0.5f, -0.1f);
		this._egg01.AddComponent<TutoEgg>().DrarovioType = eggBoon;
		this._egg01.AddComponent<TutoEggSelection>();
		this._egg01.AddComponent<TutoEggBreak>();
		// The collider is in the egg's unscaled units. At the 0.008 scale, the 200 x 250 box with
		// a 100 offset covers about 1.6 x 2.0 world units, centred 0.8 above the pivot.
		var box01 = this._egg01.AddComponent<BoxCollider2D>();
		box01.offset = new Vector2(0f, 100f);
		box01.size = new Vector2(200, 250);

		var eggPrefab02 = AnimationResourceLibrary.Instance.GetEggAnimation(eggChacha);
		this._egg02 = Instantiate(eggPrefab02, Vector3.zero, Quaternion.identity, EggContainer.transform);
		this._egg02.transform.localScale = new Vector3(0.008f, 0.008f, 0.008f);
		this._egg02.transform.localPosition = new Vector3(0f, 0f, 0f);
		this._egg02.AddComponent<TutoEgg>().DrarovioType = eggChacha;
		this._egg02.AddComponent<TutoEggSelection>();
		this._egg02.AddComponent<TutoEggBreak>();
		var box02 = this._egg02.AddComponent<BoxCollider2D>();
		box02.offset = new Vector2(0f, 100f);
		box02.size = new Vector2(200, 250);

		var eggPrefab03 = AnimationResourceLibrary.Instance.GetEggAnimation(eggTofu);
		this._egg03 = Instantiate(eggPrefab03, Vector3.zero, Quaternion.identity, EggContainer.transform);
		this._egg03.transform.localScale = new Vector3(0.008f, 0.008f, 0.008f);
		this._egg03.transform.localPosition = new Vector3(1.5f, -0.5f, -0.1f);
		this._egg03.AddComponent<TutoEgg>().DrarovioType = eggTofu;
		this._egg03.AddComponent<TutoEggSelection>();
		this._egg03.AddComponent<TutoEggBreak>();
		var box03 = this._egg03.AddComponent<BoxCollider2D>();
		box03.offset = new Vector2(0f, 100f);
		box03.size = new Vector2(200, 250);

		var clip01 = this._egg01.GetComponent<GAFBakedMovieClip>();
		var clip02 = this._egg02.GetComponent<GAFBakedMovieClip>();
		var clip03 = this._egg03.GetComponent<GAFBakedMovieClip>();

		clip01.setSequence(EggStatic, false);
		clip02.setSequence(EggStatic, false);
		clip03.setSequence(EggStatic, false);

		// All eggs start fully transparent and stay that way until a later step fades them in.
		clip01.SetAlpha(0f);
		clip02.SetAlpha(0f);
		clip03.SetAlpha(0f);

		clip01.play();
		// Starting the clips at frames 0, 33 and 66 puts the three idle animations out of phase.
		clip02.gotoAndPlay(33u);
		clip03.gotoAndPlay(66u);

		this.CanvasShop.GetComponent<CanvasGroup>().alpha = 0f;
		// Disabling the raycaster as well as zeroing alpha keeps the invisible shop from receiving
		// UI clicks until OpenShop.
		this.CanvasShop.GetComponent<GraphicRaycaster>().enabled = false;

		this.PanelMoney.GetComponent<CanvasGroup>().alpha = 0f;
		this.PanelMenu.GetComponent<CanvasGroup>().alpha = 0f;
		this.PanelGauges.GetComponent<CanvasGroup>().alpha = 0f;

		Tutos.Instance.Spawn(0, null, () =>
		{
			Tutos.Instance.Spawn(1, null, EggAppear);
		});

		// Deactivated until GaugesAppear reactivates it and fades it in.
		this.PanelGauges.gameObject.SetActive(false);
	}

	/// <summary>
	/// Shows a yes/no prompt. Yes ends the tutorial into the EggCreation scene. No registers
	/// SkipTutorial on back again so the prompt can be reopened.
	/// </summary>
	void SkipTutorial()
	{
		var box = MessageBox2.Instance.Create();
		box.Message.text = TranslationBase.Instance.GetTranslationFor("SkipTutorialQuestion");
		box.AddButton(UiMessageBoxController.Color.Green, TranslationBase.Instance.GetTranslationFor("YES"), () => {
			OnTutoEnd("Scenes/EggCreation");
		});

		box.SetDefaultButton(UiMessageBoxController.Color.Red, TranslationBase.Instance.GetTranslationFor("NO"), () => {
			GlobalInputManager.Instance.OnBack(SkipTutorial);
		});

		box.ScrollIn();
	}

	/// <summary>
	/// Records tutorial 0 as completed and saves the account before loading the next scene.
	/// </summary>
	static void OnTutoEnd(string sceneToLoad)
	{
		User.Instance.Tutorials.Add(0);
		SaveManager.Instance.SaveAccount();
		SceneHandler.Load(sceneToLoad);
	}

	/// <summary>
	/// Replaces the evolution gauge with one matching the pet's type. The prefab path is built from
	/// the type's AnimName, so every type needs a prefab under Prefabs/EvolutionGauges with that
	/// suffix.
	/// </summary>
	void SetupEvolutionGauge(PetDataController dataController)
	{
		// Clears any earlier gauge so only one child remains under EvolutionPanel.
		foreach (RectTransform child in EvolutionPanel)
		{
			Destroy(child.gameObject);
		}

		var drarovioType = dataController.PetType;

		var go = (GameObject) Instantiate(Resources.Load("Prefabs/EvolutionGauges/btn_evolutionGaugeBg_" + drarovioType.AnimName));
		var rect = go.GetComponent<RectTransform>();
		rect.SetParent(EvolutionPanel, false);
		rect.anchoredPosition = Vector2.zero;
		// The gauge is for display only here, so its button is made non-clickable.
		go.GetComponent<Button>().interactable = false;

		// The slider named pb_evolution inside the new prefab is handed to PanelGauges before
		// Initialise runs.
		PanelGauges.SliderEvolution = DrarovioUtils.FindRecursivelyByName(go.transform, "pb_evolution").GetComponent<Slider>();
		PanelGauges.Initialise();
	}

	/// <summary>
	/// Asks the player to confirm the selected egg, inserting the translated breed name into the
	/// EGG_SELECT text. No calls RespawnEgg and OK calls EggShake.
	/// </summary>
	public void ValidateEggChoice()
	{
		var box = MessageBox2.Instance.Create();
		var type = _selectedEgg.GetComponent<TutoEgg>().DrarovioType.NetworkDrarovioType.ToString();
		var name = TranslationBase.Instance.GetTranslationFor(type);
		box.Message.text = TranslationBase.Instance.GetTranslationFor("EGG_SELECT", name);
		box.AddButton(UiMessageBoxController.Color.Red, TranslationBase.Instance.GetTranslationFor("NO"), RespawnEgg);
		box.AddButton(UiMessageBoxController.Color.Green, TranslationBase.Instance.GetTranslationFor("OK"), EggShake);
		box.ScrollIn();
	}

	void EggShake()
	{
		AudioManager.Play("event:/GUI/GUI_Eggs");

		// Starts loading the baby animation for the chosen breed now, while the shake and hatch
		// messages play, so it can be ready by PetAppear.
		StartCoroutine(AnimationResourceLibrary.Instance.PreloadPet(_selectedEgg.GetComponent<TutoEgg>().DrarovioType, AgeType.BABY, string.Empty));

		// A shake that loops forever (-1), created paused. The message callbacks decide when it
		// plays and when it is rewound.
		var tween = _selectedEgg.transform.DOShakeScale(1f, 0.001f, 10, 90f).SetLoops(-1).Pause();

		Action playCallback = () => {
			tween.Play();
		};

		Action rewindCallback = () => {
			tween.Rewind();
		};

		// The combined delegate runs rewindCallback first, then EggHatch, so the shake stops
		// before the hatch sequence starts.
		Tutos.Instance.Spawn(6, playCallback, rewindCallback  + EggHatch);
	}

	/// <summary>
	/// Wires the break callback, then after message 7 centres the chosen egg and zooms the
	/// container to 1.5 over 0.5 s.
	/// </summary>
	void EggHatch()
	{
		var eggBreak = _selectedEgg.GetComponent<TutoEggBreak>();

		// OnBeakFX is assigned before eggBreak is enabled at 0.5 s, so the callback is in place
		// before any break can happen.
		eggBreak.OnBreakFX = OnBeakFX;
		Tutos.Instance.Spawn(7, null, delegate
		{
			// Both tweens are inserted at time 0 so they run together; the callbacks at 0.5 s fire
			// when both have finished.
			DOTween.Sequence()
				.Insert(0, _selectedEgg.transform.DOLocalMoveX(0f, 0.5f))
				.Insert(0, EggContainer.transform.DOScale(1.5f, 0.5f))
				.InsertCallback(0.5f, () => {
					eggBreak.enabled = true;
				})
				.InsertCallback(0.5f, () => {
					HandController.EnableHandEgg(HandController.HandEgg, true);
				})
				.Play();
		});
	}

	void OnBeakFX()
	{
		StartCoroutine(BreakFXXoroutine());
	}

	/// <summary>
	/// Waits 1 s, spawns the breed's explosion effect at the egg, then after 0.2 s replaces the egg
	/// with the pet.
	/// </summary>
	IEnumerator BreakFXXoroutine()
	{
		yield return new WaitForSeconds(1f);

		// Chooses the effect by breed: CHACHA uses FX02, BOON uses FX03, and any other breed, TOFU
		// included, keeps FX01.
		var prefab = _eggSplosionFX01;

		if (_selectedEgg.GetComponent<TutoEgg>().DrarovioType.NetworkDrarovioType == NetworkDrarovioType.CHACHA)
		{
			prefab = _eggSplosionFX02;
		}
		if (_selectedEgg.GetComponent<TutoEgg>().DrarovioType.NetworkDrarovioType == NetworkDrarovioType.BOON)
		{
			prefab = _eggSplosionFX03;
		}

		var xplosionFX = Instantiate(prefab);
		xplosionFX.transform.position = _selectedEgg.transform.position;
		xplosionFX.transform.localScale = Vector3.one;

		AudioManager.Play("event:/GUI/GUI_ExplosionBonus");
		yield return new WaitForSeconds(0.2f);
		PetAppear();
	}

	/// <summary>
	/// Hides the egg, undoes the 1.5 zoom from EggHatch, and builds the pet from an empty
	/// GameObject with a baby PetData that is not loaded from storage.
	/// </summary>
	void PetAppear()
	{
		_selectedEgg.SetActive(false);
		EggContainer.transform.localScale = Vector3.one;
		HandController.EnableHandEgg(HandController.HandEgg, false);

		_pet = new GameObject("Pet");
		_pet.transform.SetParent(EggContainer.transform);
		_pet.transform.localScale = Vector3.one;
		_pet.transform.localPosition = new Vector3(0f, 0f, -1f);

		var petHandler = _pet.AddComponent<PetAnimationHandler>();
		petHandler.DontNeedPetData();

		var boxCollider = _pet.AddComponent<BoxCollider2D>();
		// Collider is 2 x 2 world units raised by 0.7, since the root stays at scale 1 and only
		// the animation is scaled to 0.01.
		boxCollider.size = Vector2.one * 2f;
		boxCollider.offset = new Vector2(0f, .7f);
		petHandler.AnimationScale = new Vector3(0.01f, 0.01f, 0.01f);

		var petData = new PetDataController()
		{
			PetData = new PetData() {
				DrarovioTypeId = (int) _selectedEgg.GetComponent<TutoEgg>().DrarovioType.NetworkDrarovioType,
				EvolutionTypeId = (int) AgeType.BABY
			}
		};

		// Called before PlugToData with the same PetDataController, so the gauge prefab matches
		// the breed the pet shows.
		SetupEvolutionGauge(petData);

		petHandler.PlugToData(petData);
		petHandler.PlayAnimLoop(AnimationSequences.HappySequence, true);

		var drarovioType = PetTypeManager.Instance.GetDrarovioType(_selectedEgg.GetComponent<TutoEgg>().DrarovioType.NetworkDrarovioType);

		// After 1 s the pet slides to x = 1, then message 8 is shown with the breed's translated
		// name as its argument.
		DOTween.Sequence()
			.AppendInterval(1f)
			.Append(_pet.transform.DOLocalMoveX(1f, 0.5f))
			.AppendCallback(() => {
				Tutos.Instance.Spawn(8, null, PetName, drarovioType.GetTranslatedName());
			})
			.Play();
	}

	/// <summary>
	/// Through most of the remaining steps the pet moves between x = 0 (centre) and x = 1 (beside
	/// the message).
	/// </summary>
	void PetName()
	{
		_pet.GetComponent<PetAnimationHandler>().PlayAnimLoop(AnimationSequences.IdleSequence1, true);

		Tutos.Instance.Spawn(9, null, () => {

			_pet.GetComponent<PetAnimationHandler>().PlayAnimLoop(AnimationSequences.IdleSequence2, true);
			_pet.transform.DOLocalMoveX(0f, 0.5f);

			PetNameBox();
		});
	}

	/// <summary>
	/// Asks for a name. An empty entry opens PetNameError, whose OK button reopens this box, so the
	/// flow only moves on once a non-empty name is given.
	/// </summary>
	void PetNameBox()
	{
		var box = MessageBox2.Instance.Create();
		box.Message.text = TranslationBase.Instance.GetTranslationFor("TutorialCallPetPlaceHolder");
		box.AddInput("name", null, TranslationBase.Instance.GetTranslationFor("AccountCreatePlaceHolder"), false, 20);

		box.AddButton(UiMessageBoxController.Color.Green, TranslationBase.Instance.GetTranslationFor("VALIDATE"), () =>
		{
			var name = box.GetInput("name");

			if (string.IsNullOrEmpty(name))
			{
				PetNameError();
				return;
			}

			_petName = name;

			// The pet moves to x = 1 first; PetNameSuccess is appended to run after the 0.5 s
			// move.
			DOTween.Sequence()
				.Insert(0f, _pet.transform.DOLocalMoveX(1f, 0.5f))
				.AppendCallback(PetNameSuccess)
				.Play();
		});

		box.ScrollIn();
	}

	void PetNameError()
	{
		var box = MessageBox2.Instance.Create();
		box.Message.text = TranslationBase.Instance.GetTranslationFor("InvalidName");
		box.AddButton(UiMessageBoxController.Color.Red, TranslationBase.Instance.GetTranslationFor("OK"), PetNameBox);
		box.ScrollIn();
	}

	/// <summary>
	/// Plays a one-shot win animation that falls back to idle, then shows messages 10 and 11 with
	/// the pet name before GaugesAppear.
	/// </summary>
	void PetNameSuccess()
	{
		_pet.GetComponent<PetAnimationHandler>().PlayAnimOneShot(AnimationSequences.WinSequence,
			() =>
			{
				_pet.GetComponent<PetAnimationHandler>().PlayAnimLoop(AnimationSequences.IdleSequence1, true);
			}
		, false);

		Tutos.Instance.Spawn(10, null, () => {
			Tutos.Instance.Spawn(11, null, GaugesAppear);
		}, _petName);
	}

	/// <summary>
	/// The first callback shows the gauges panel deactivated in Start; the second moves on to the
	/// health gauge.
	/// </summary>
	void GaugesAppear()
	{
		_pet.GetComponent<PetAnimationHandler>().PlayAnimLoop(AnimationSequences.IdleSequence1, true);

		Tutos.Instance.Spawn(12, () => {
				this.PanelGauges.gameObject.SetActive(true);
				this.PanelGauges.GetComponent<CanvasGroup>().DOFade(1f, 0.5f);
		}, () => {
				Tutos.Instance.Spawn(13, null, GaugeHealth);
		}, _petName);
	}

	/// <summary>
	/// Gauge walkthrough in order: health, happiness, hunger, energy, evolution. Each step switches
	/// off the previous gauge's highlight with false, plays its own particle, and highlights its
	/// own gauge with true through the message callback.
	/// </summary>
	void GaugeHealth()
	{
		_pet.GetComponent<PetAnimationHandler>().PlayAnimLoop(AnimationSequences.HappySequence, true);

		LifeGauge.Play();

		Tutos.Instance.Spawn(14, () => {
			PanelGauges.HealthTween(true);
		}, GaugeHappy);
	}

	void GaugeHappy()
	{
		_pet.GetComponent<PetAnimationHandler>().PlayAnimLoop(AnimationSequences.LaughSequence, true);

		PanelGauges.HealthTween(false);

		HappyGauge.Play();

		Tutos.Instance.Spawn(15, () => {
			PanelGauges.HapinessTween(true);
		}, GaugeHungry);
	}

	void GaugeHungry()
	{
		_pet.GetComponent<PetAnimationHandler>().PlayAnimLoop(AnimationSequences.HungrySequence, true);

		PanelGauges.HapinessTween(false);

		HungryGauge.Play();

		Tutos.Instance.Spawn(16, () => {
			PanelGauges.HungrinessTween(true);
		}, GaugeEnergy);
	}

	void GaugeEnergy()
	{
		_pet.GetComponent<PetAnimationHandler>().PlayAnimLoop(AnimationSequences.SleepSequence, true);

		PanelGauges.HungrinessTween(false);

		EnergyGauge.Play();

		Tutos.Instance.Spawn(17, () => {
			PanelGauges.EnergyTween(true);
		}, GaugeEvolution);
	}

	void GaugeEvolution()
	{
		_pet.GetComponent<PetAnimationHandler>().PlayAnimLoop(AnimationSequences.WinSequence, true);

		PanelGauges.EnergyTween(false);

		Tutos.Instance.Spawn(18, () => {
			PanelGauges.EvolutionTween(true);
		}, GaugeEnd, _petName);
	}

	/// <summary>
	/// Ends the gauge walkthrough by switching off the evolution highlight that GaugeEvolution
	/// started.
	/// </summary>
	void GaugeEnd()
	{
		PanelGauges.EvolutionTween(false);

		_pet.GetComponent<PetAnimationHandler>().PlayAnimLoop(AnimationSequences.IdleSequence1, true);

		Tutos.Instance.Spawn(19, null, () => {
			Tutos.Instance.Spawn(20, null, MenuAppear, _petName);
		});
	}

	/// <summary>
	/// The menu panel, hidden since Start, fades in while message 21 is shown.
	/// </summary>
	void MenuAppear()
	{
		_pet.GetComponent<PetAnimationHandler>().PlayAnimOneShot(AnimationSequences.MockingSequence, () =>
		{
			_pet.GetComponent<PetAnimationHandler>().PlayAnimLoop(AnimationSequences.IdleSequence1, true);
		}, false);

		Tutos.Instance.Spawn(21, () => {
			PanelMenu.GetComponent<CanvasGroup>().DOFade(1f, 0.5f);
		}, MenuHungry, _petName);
	}

	void MenuHungry()
	{
		_pet.GetComponent<PetAnimationHandler>().PlayAnimLoop(AnimationSequences.HungrySequence, true);

		Tutos.Instance.Spawn(22, () => {
			// Empties the hunger slider over 1 s to set up the feeding lesson; MenuFoodHappy fills
			// it back to 1.
			this.PanelGauges.SliderHungriness.DOValue(0f, 1f);
		}, MenuFoodAppear);
	}

	void MenuFoodAppear()
	{
		Tutos.Instance.Spawn(23, () => {
			PanelMenu.FocusFood();
		}, () => {
			_pet.transform.DOLocalMoveX(0f, 0.5f);
			// The flow waits here until the player clicks the food button, which leads to
			// MenuGiveFood.
			PanelMenu.WaitClickFood(MenuGiveFood);
		});
	}

	void MenuGiveFood()
	{
		_pet.transform.DOLocalMoveX(1f, 0.5f);

		Tutos.Instance.Spawn(24, null, () => {
			// The food item is given the pet's animation handler, an eat and a hungry sequence,
			// and MenuFoodHappy as the callback that continues the flow.
			PanelMenu.ItemFood.Init(_pet.GetComponent<PetAnimationHandler>(), AnimationSequences.EatSequence, AnimationSequences.HungrySequence, MenuFoodHappy);
			this._pet.transform.DOLocalMoveX(0f, 0.5f);
		}, _petName);
	}

	void MenuFoodHappy()
	{
		_pet.GetComponent<PetAnimationHandler>().PlayAnimOneShot(AnimationSequences.HappySequence,
			() =>
			{
				_pet.GetComponent<PetAnimationHandler>().PlayAnimLoop(AnimationSequences.IdleSequence1, true);
			}
		, false);

		_pet.transform.DOLocalMoveX(1f, 0.5f);
		this.PanelGauges.SliderHungriness.DOValue(1f, 1f);

		// Hides the item list before the menu switches back to its main view.
		PanelMenu.PanelItems.gameObject.SetActive(false);

		Tutos.Instance.Spawn(25, () => {
			PanelMenu.SwitchToMain();
		}, PooAppear);
	}

	/// <summary>
	/// Spawns a poo beside the pet at x = 2. Its own Poo and TapGesture components are disabled,
	/// and TutoPoo is added so its OnEnd leads to AppearDirty.
	/// </summary>
	void PooAppear()
	{
		_pet.GetComponent<PetAnimationHandler>().PlayAnimLoop(AnimationSequences.IdleSequence2, true);

		_poo = Instantiate(PooPrefab, this.EggContainer.transform);
		_poo.transform.localPosition = new Vector3(2f, -0.5f, -1f);
		_poo.GetComponent<Poo>().enabled = false;
		_poo.GetComponent<TapGesture>().enabled = false;

		Tutos.Instance.Spawn(26, null, PooClean);
		_poo.AddComponent<TutoPoo>().OnEnd = AppearDirty;
	}

	/// <summary>
	/// Centres the pet and moves the poo from x = 2 to x = 1 after message 27.
	/// </summary>
	void PooClean()
	{
		Tutos.Instance.Spawn(27, null, () =>
		{
			this._pet.transform.DOLocalMoveX(0f, 0.5f);
			this._poo.transform.DOLocalMoveX(1f, 0.5f);
		});
	}

	/// <summary>
	/// Makes the pet sad and places the dirt effect at x = 1 beside it, at z = -2.
	/// </summary>
	void AppearDirty()
	{
		_pet.GetComponent<PetAnimationHandler>().PlayAnimLoop(AnimationSequences.SadSequence, true);

		_pet.transform.DOLocalMoveX(1f, 0.5f);

		// Kept in _dirtyParticle so WaitOpenShop can move it and SoapDone can remove it.
		_dirtyParticle = Instantiate(DirtyPrefab, this.EggContainer.transform);
		_dirtyParticle.transform.localPosition = new Vector3(1f, 0f, -2f);
		_dirtyParticle.transform.localScale = Vector3.one;
		_dirtyParticle.SetActive(true);

		Tutos.Instance.Spawn(28, null, GiveMoney);
	}

	void GiveMoney()
	{
		Tutos.Instance.Spawn(29, () =>
		{
			this.PanelMoney.GetComponent<CanvasGroup>().DOFade(1f, 1f);
			this.PanelMoney.Bump(true);
			// The coin effect runs as a coroutine while message 29 is shown.
			StartCoroutine(SpawnKamas());
		}, OpenTreatment);
	}

	/// <summary>
	/// Starts a looping coin sound, fades the coin sprite in, emits 50 particles one per iteration,
	/// then stops the sound and fades the sprite out again.
	/// </summary>
	IEnumerator SpawnKamas()
	{
        FMOD.Studio.EventInstance kamasEventInstance = AudioManager.Play("event:/GUI/GUI_CoinLoop");

        this.kamaFX.GetComponentInChildren<SpriteRenderer>().DOFade(1f, 0.2f);
		yield return new WaitForSeconds(0.3f);

		for (var i = 0; i < 50; i++)
		{
			kamaFX.Emit(1);

			yield return 0.02f;
		}

		yield return new WaitForSeconds(0.3f);

        AudioManager.Get().StopSnapshot(kamasEventInstance);

        this.kamaFX.GetComponentInChildren<SpriteRenderer>().DOFade(0f, 0.2f);
	}

	void OpenTreatment()
	{
		Tutos.Instance.Spawn(30, null, WaitOpenShop);
	}

	/// <summary>
	/// Centres the pet and the dirt together, then requires two clicks in order: medic first, and
	/// only then the shop, which leads to OpenShop.
	/// </summary>
	void WaitOpenShop()
	{
		this.PanelMoney.Bump(false);

		this._pet.transform.DOLocalMoveX(0f, 0.5f);
		this._dirtyParticle.transform.DOLocalMoveX(0f, 0.5f);

		PanelMenu.WaitClickMedic(() =>
		{
			PanelMenu.WaitClickShop(OpenShop);
		});
	}

	/// <summary>
	/// Hides the three panels while the shop is open and jumps it to its tutorial state. A purchase
	/// restores the panels, closes the shop and arms the soap item with SoapDone.
	/// </summary>
	void OpenShop()
	{
		this.PanelGauges.GetComponent<CanvasGroup>().DOFade(0f, 1f);
		this.PanelMenu.GetComponent<CanvasGroup>().DOFade(0f, 1f);
		this.PanelMoney.GetComponent<CanvasGroup>().DOFade(0f, 1f);

		CanvasShop.Open();

		CanvasShop.GetComponent<ShopDialog>().JumpToTuto();

		CanvasShop.WaitBuyArticle(() =>
		{
			AudioManager.Play("event:/GUI/GUI_Buy");

			// Marks the soap as bought on the money panel once the purchase completes.
			PanelMoney.SoapBuyed = true;

			PanelGauges.GetComponent<CanvasGroup>().DOFade(1f, 1f);
			PanelMenu.GetComponent<CanvasGroup>().DOFade(1f, 1f);
			PanelMoney.GetComponent<CanvasGroup>().DOFade(1f, 1f);

			CanvasShop.Close();

			PanelMenu.ItemSoap.Init(_pet.GetComponent<PetAnimationHandler>(), AnimationSequences.HappySequence, AnimationSequences.HungrySequence, SoapDone);
		});
	}

	void SoapDone()
	{
		_pet.GetComponent<PetAnimationHandler>().PlayAnimOneShot(AnimationSequences.WinSequence,
			() =>
			{
				_pet.GetComponent<PetAnimationHandler>().PlayAnimLoop(AnimationSequences.IdleSequence1, true);
			}
		, false);


		_pet.transform.DOLocalMoveX(1f, 0.5f);

		PanelMenu.SwitchToMain();

		// The dirt object is deactivated, then destroyed; a bubble effect is spawned at the dirt's
		// starting position.
		_dirtyParticle.SetActive(false);
		GameObject.Destroy(_dirtyParticle);


		var bubble = Instantiate(BubblePrefab, this.EggContainer.transform);
		bubble.transform.localPosition = new Vector3(1f, 0f, -2f);
		var bubbleParticle = bubble.GetComponent<ParticleSystem>();
		bubbleParticle.Play();

		Tutos.Instance.Spawn(31, null, VisitGame, _petName);
	}

	/// <summary>
	/// Nested messages 32 to 35; the menu is disabled after message 33, and the last message leads
	/// to Gift.
	/// </summary>
	void VisitGame()
	{
		Tutos.Instance.Spawn(32, PanelMenu.FocusGame, () =>
		{
			Tutos.Instance.Spawn(33, null, () =>
			{
				PanelMenu.Disable();
				Tutos.Instance.Spawn(34, null, () => {
					Tutos.Instance.Spawn(35, null, Gift);
				}, _petName);
			});
		});
	}

	/// <summary>
	/// Spawns the daily gift in tutorial mode with its Animator off; its OnEnd calls Ending, so the
	/// flow waits for the gift to finish.
	/// </summary>
	void Gift()
	{
		_pet.transform.DOLocalMoveX(0f, 0.5f);
		var gift = Instantiate(GiftPrefab, this.Giftcontainer.transform);
		gift.transform.localPosition = new Vector3(1f, 0f, -1f);
		var dailyGift = gift.GetComponent<DailyGift>();
		dailyGift.TutoMode = true;
		dailyGift.OnEnd = Ending;
		gift.SetActive(true);
		gift.GetComponent<Animator>().enabled = false;

		_pet.GetComponent<PetAnimationHandler>().PlayAnimLoop(AnimationSequences.WinSequence, true);
	}

	/// <summary>
	/// Unlocks tutorial 0, then after messages 36 and 37 creates the pet.
	/// </summary>
	void Ending()
	{
		User.Instance.UnlockTuto(0, 0f);
		_pet.GetComponent<PetAnimationHandler>().PlayAnimLoop(AnimationSequences.IdleSequence1, true);

		_pet.transform.DOLocalMoveX(1f, 0.5f);

		Tutos.Instance.Spawn(36, null, () =>
		{
			Tutos.Instance.Spawn(37, null, CreatePet, _petName);
		});
	}

	/// <summary>
	/// Sends the chosen breed and name to the server. If the name is empty a generated name is
	/// used. On success the name is trimmed; the error path keeps it as typed.
	/// </summary>
	void CreatePet()
	{
		var creation = new Creation
		{
			Name = !string.IsNullOrEmpty(_petName) ? _petName.Trim() : NameGenerator.GenPetName(),
			Breed = (int)_selectedEgg.GetComponent<TutoEgg>().DrarovioType.NetworkDrarovioType,
			BirthDate = DateTime.Now.ToString("yyyy-MM-ddTHH:mm:ss.fffffffzzz", System.Globalization.CultureInfo.InvariantCulture)
		};

		// Both outcomes set the same starting stats, give the pet to GameHandler, flag it as new
		// and load the main scene. A failed request still finishes the tutorial with a pet built
		// only on the device.
		DofusPetsApi.Instance.DrarovioCreate(creation)
			.OnSuccess((drarovio) =>
			{
				Debug.Log("DrarovioCreate success");
				var pet = new PetData();
				pet.FromNetwork(drarovio);
				InitializePet(pet);
				GameHandler.Instance.SetPetData(pet);
				GameHandler.Instance.PetDataController.LastGiftDate = DateTime.Now;
				GameHandler.Instance.NewPet = true;
				OnTutoEnd("Scenes/main");
			})
			.OnError((e) =>
			{
				Debug.LogWarning("DrarovioCreate error : " + e.ErrorCode);
				var pet = new PetData()
				{
					Name = !string.IsNullOrEmpty(_petName) ? _petName : NameGenerator.GenPetName(),
					DrarovioTypeId = (int)_selectedEgg.GetComponent<TutoEgg>().DrarovioType.NetworkDrarovioType,
					StartDate = DateTime.Now
				};

				InitializePet(pet);
				GameHandler.Instance.SetPetData(pet);
				GameHandler.Instance.PetDataController.LastGiftDate = DateTime.Now;
				GameHandler.Instance.NewPet = true;
				OnTutoEnd("Scenes/main");
			})
			.Call();
	}

	/// <summary>
	/// Starting stats set on both creation paths: health and energy full at 100, happiness 20,
	/// hunger 10, weight 0.
	/// </summary>
	private static void InitializePet(PetData pet)
	{
		pet.Health = 100f;
		pet.Happiness = 20f;
		pet.Hungriness = 10f;
		pet.Energy = 100f;
		pet.Weight = 0f;
	}

	/// <summary>
	/// Hides the selected egg's clip, puts all three eggs back at the positions set in Start,
	/// re-enables them and restarts the choice through EggChoice.
	/// </summary>
	void eta()
	{
		var clip = _selectedEgg.GetComponent<GAFBakedMovieClip>();

		clip.SetAlpha(0f);

		_egg01.transform.localPosition = new Vector3(-1.5f, -0.5f, -0.1f);
		_egg02.transform.localPosition = new Vector3(0f, 0f, 0f);
		_egg03.transform.localPosition = new Vector3(1.5f, -0.5f, -0.1f);

		_egg01.SetActive(true);
		_egg02.SetActive(true);
		_egg03.SetActive(true);

		EggChoice();
	}
}
