/*
 * Updates the four stat gauges (health, hunger, happiness, energy) in the HUD. Awake caches each
 * slider's fill image, builds a reusable popup tween for each delta text, and registers with
 * GameHandler as a pet data listener. PlugToData sets the sliders from current data, subscribes to
 * the four update events, plugs in the accelerator gauges and unregisters the listener. Each
 * update builds up small deltas until they reach one point, then tweens the slider, blinks its
 * fill and shows the signed delta. Pressing and holding the HUD opens a tooltip with rounded stat
 * values, and it is destroyed on release.
 */
using System.Collections;
using System.Globalization;
using Pelnerix.OMG.Audio;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UiHudController : MonoBehaviour, PetDataListener, IPointerDownHandler, IPointerUpHandler
{
    [Header("TweenDeltaText")]
    public Text TextHealth;

    public Text TextHapiness;
    public Text TextFood;
    public Text TextEnergy;

    private Sequence _tweenHealth;
    private Sequence _tweenHapiness;
    private Sequence _tweenFood;
    private Sequence _tweenEnergy;

    [Header("Progress bars")]
    public Slider EnergyProgress;
    public Slider HappinessProgress;
    public Slider HealthProgress;
    public Slider HungrinessProgress;
    private Image _healthProgressFillImage;
    private Image _hungrinessProgressFillImage;
    private Image _happinessProgressFillImage;
    private Image _energyProgressFillImage;

    private const float TooltipPressDelay = 0.25f;
    private IEnumerator _tooltipCoroutine;
    private UiItemTooltip _tooltip;

    /// <summary>
    /// Threshold for showing a change: deltas are summed in the accumulators below until their
    /// magnitude reaches 1.
    /// </summary>
    private const uint MinDisplayedDelta = 1;

    /// <summary>
    /// Each accumulator holds the part of its stat change not yet shown and is reset to 0 once
    /// displayed.
    /// </summary>
    private float _healthAccumulator;
    private float _hungrinessAccumulator;
    private float _happinessAccumulator;
    private float _energyAccumulator;

    public AcceleratorControler Accelerators;

    private void Awake()
    {
        _healthProgressFillImage = HealthProgress.transform.FindRecursivelyByName("Fill").GetComponent<Image>();
        _hungrinessProgressFillImage = HungrinessProgress.transform.FindRecursivelyByName("Fill").GetComponent<Image>();
        _happinessProgressFillImage = HappinessProgress.transform.FindRecursivelyByName("Fill").GetComponent<Image>();
        _energyProgressFillImage = EnergyProgress.transform.FindRecursivelyByName("Fill").GetComponent<Image>();

        _tweenHealth = CreateTween(TextHealth);
        _tweenHapiness = CreateTween(TextHapiness);
        _tweenFood = CreateTween(TextFood);
        _tweenEnergy = CreateTween(TextEnergy);

        GameHandler.Instance.AddPetDataListener(this);
    }

    /// <summary>
    /// Timeline: at 0 s reset scale, show and punch the text for 0.5 s; at 2 s shrink it to zero
    /// over 0.2 s; at 2.25 s hide it. Auto-kill is off and it starts paused, so each update can
    /// Restart the same sequence.
    /// </summary>
    private static Sequence CreateTween(Component text)
    {
        return DOTween.Sequence()
            .InsertCallback(0, () => { text.transform.localScale = Vector3.one; })
            .InsertCallback(0f, () => text.gameObject.SetActive(true))
            .Insert(0f, text.transform.DOPunchScale(Vector3.one * .1f, 0.5f))
            .Insert(2f, text.transform.DOScale(Vector3.zero, 0.2f))
            .InsertCallback(2f + 0.25f, () => text.gameObject.SetActive(false))
            .SetAutoKill(false)
            .Pause();
    }

    private void OnDestroy()
    {
        GameHandler.Instance.RemovePetDataListener(this);

        var dataController = GameHandler.Instance.PetDataController;

        dataController.OnHealthUpdate -= OnHealthUpdate;
        dataController.OnHungrinessUpdate -= OnHungrinessUpdate;
        dataController.OnHappinessUpdate -= OnHappinessUpdate;
        dataController.OnEnergyUpdate -= OnEnergyUpdate;
    }

    public void PlugToData(PetDataController dataController)
    {
        // Sliders show a fraction of DEFAULT_MAX_VALUE; with a maximum of 100, health 50 gives
        // 0.5.
        HealthProgress.value = dataController.Health / PetSettingsHandler.Instance.PetSettings.DEFAULT_MAX_VALUE;
        HungrinessProgress.value = dataController.Hungriness / PetSettingsHandler.Instance.PetSettings.DEFAULT_MAX_VALUE;
        HappinessProgress.value = dataController.Happiness / PetSettingsHandler.Instance.PetSettings.DEFAULT_MAX_VALUE;
        EnergyProgress.value = dataController.Energy / PetSettingsHandler.Instance.PetSettings.DEFAULT_MAX_VALUE;

        dataController.OnHealthUpdate += OnHealthUpdate;
        dataController.OnHungrinessUpdate += OnHungrinessUpdate;
        dataController.OnHappinessUpdate += OnHappinessUpdate;
        dataController.OnEnergyUpdate += OnEnergyUpdate;

        Accelerators.PlugToData(dataController);

        // Registration from Awake is dropped once data is plugged in, so later notifications do
        // not plug in again.
        GameHandler.Instance.RemovePetDataListener(this);
    }

    private void OnHealthUpdate(PetDataController value, float delta)
    {
        // The sound check uses the raw delta, not the accumulated one.
        CheckGaugeSound(delta);

        _healthAccumulator += delta;
        // Deltas of 0.4, 0.4 and 0.3 build up to 0.4, then 0.8 (both skipped), then 1.1, which is
        // shown as "+1" and resets the sum.
        if (Mathf.Abs(_healthAccumulator) < MinDisplayedDelta) return;

        // The slider moves to the absolute current value over 2 s, not by the accumulated amount.
        HealthProgress.DOValue(value.Health / PetSettingsHandler.Instance.PetSettings.DEFAULT_MAX_VALUE, 2f);
        StartCoroutine(BlinkColorPbTest(_healthProgressFillImage, Color.red));
        _tweenHealth.Restart();
        SetText(TextHealth, _healthAccumulator);
        _healthAccumulator = 0;
    }

    private static void CheckGaugeSound(float delta)
    {
        // Only increases above 20 play the sound; decreases never do.
        if (delta > 20)
            AudioManager.Play("event:/GUI/GUI_LevelLine");
    }

    private void OnHungrinessUpdate(PetDataController value, float delta)
    {
        CheckGaugeSound(delta);

        _hungrinessAccumulator += delta;
        if (Mathf.Abs(_hungrinessAccumulator) < MinDisplayedDelta) return;

        HungrinessProgress.DOValue(value.Hungriness / PetSettingsHandler.Instance.PetSettings.DEFAULT_MAX_VALUE, 2f);
        StartCoroutine(BlinkColorPbTest(_hungrinessProgressFillImage, Color.green));
        _tweenFood.Restart();
        SetText(TextFood, _hungrinessAccumulator);
        _hungrinessAccumulator = 0;
    }

    private void OnHappinessUpdate(PetDataController value, float delta)
    {
        CheckGaugeSound(delta);

        _happinessAccumulator += delta;
        if (Mathf.Abs(_happinessAccumulator) < MinDisplayedDelta) return;

        HappinessProgress.DOValue(value.Happiness / PetSettingsHandler.Instance.PetSettings.DEFAULT_MAX_VALUE, 2f);
        StartCoroutine(BlinkColorPbTest(_happinessProgressFillImage, Color.yellow));
        _tweenHapiness.Restart();
        SetText(TextHapiness, _happinessAccumulator);
        _happinessAccumulator = 0;
    }

    private void OnEnergyUpdate(PetDataController value, float delta)
    {
        CheckGaugeSound(delta);

        _energyAccumulator += delta;
        if (Mathf.Abs(_energyAccumulator) < MinDisplayedDelta) return;

        EnergyProgress.DOValue(value.Energy / PetSettingsHandler.Instance.PetSettings.DEFAULT_MAX_VALUE, 2f);
        StartCoroutine(BlinkColorPbTest(_energyProgressFillImage, Color.cyan));

        _tweenEnergy.Restart();
        SetText(TextEnergy, _energyAccumulator);
        _energyAccumulator = 0;
    }

    /// <summary>
    /// Three cycles of 0.2 s to newColor and 0.2 s back, about 1.2 s in total; the colour to return
    /// to is read at the start of each cycle.
    /// </summary>
    private static IEnumerator BlinkColorPbTest(Image image, Color newColor)
    {
        var count = 3;
        while (count > 0)
        {
            var col = image.color;

            image.DOColor(newColor, .2f);
            yield return new WaitForSeconds(.2f);
            image.DOColor(col, .2f);
            yield return new WaitForSeconds(.2f);
            count--;
        }
    }

    /// <summary>
    /// The sign comes from delta &gt; 0, and the magnitude from rounding; -2.6 rounds to -3 and is
    /// shown as "-3".
    /// </summary>
    private static void SetText(Text text, float delta)
    {
        var sign = delta > 0f ? "+" : "-";
        text.text = sign + Mathf.Abs(Mathf.RoundToInt(delta)).ToString(CultureInfo.InvariantCulture);
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        // The coroutine is stored so a release before the delay can stop it.
        StartCoroutine(_tooltipCoroutine = TooltipShow());
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        DestroyTooltip();
    }

    /// <summary>
    /// Handles both cases: a release before the delay only stops the pending coroutine, and a
    /// release after it also destroys the open tooltip.
    /// </summary>
    private void DestroyTooltip()
    {
        if (_tooltipCoroutine != null)
        {
            StopCoroutine(_tooltipCoroutine);
            _tooltipCoroutine = null;
        }

        if (_tooltip == null)
            return;

        Destroy(_tooltip.gameObject);
        _tooltip = null;
    }

    private IEnumerator TooltipShow()
    {
        // A press shorter than TooltipPressDelay (0.25 s) never reaches the code below.
        yield return new WaitForSeconds(TooltipPressDelay);

        _tooltip = Instantiate(GameHandler.Instance.TooltipPrefab);

        _tooltip.ItemName.text = TranslationBase.Instance.GetTranslationFor("PET_STATE");
        _tooltip.CharacsPanel.SetActive(true);
        _tooltip.WeightPane.gameObject.SetActive(false);

        var curHealth = GameHandler.Instance.PetDataController.Health;
        var curHappiness = GameHandler.Instance.PetDataController.Happiness;
        var curHungryness = GameHandler.Instance.PetDataController.Hungriness;
        var curEnergy = GameHandler.Instance.PetDataController.Energy;

        // Stats are rounded to whole numbers, read once when the tooltip opens; the tooltip does
        // not update while it stays open.
        _tooltip.HealthPane.Value.text = Mathf.RoundToInt(curHealth).ToString();
        _tooltip.JoycePane.Value.text = Mathf.RoundToInt(curHappiness).ToString();
        _tooltip.FoodPane.Value.text = Mathf.RoundToInt(curHungryness).ToString();
        _tooltip.EnergyPane.Value.text = Mathf.RoundToInt(curEnergy).ToString();
    }
}
