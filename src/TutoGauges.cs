using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The pet's gauges shown by the tutorial. Each tween call starts or stops the highlight of one
/// gauge.
/// </summary>
public class TutoGauges : MonoBehaviour
{
    public Slider SliderHealth;
    public Slider SliderHapiness;
    public Slider SliderHungriness;
    public Slider SliderEnergy;
    /// <summary>
    /// Set by the scene handler from the evolution gauge of the pet's type, before Initialise.
    /// </summary>
    public Slider SliderEvolution;

    /// <summary>
    /// Care gauges start full and the evolution gauge empty.
    /// </summary>
    public void Initialise()
    {
        SliderHealth.value = 1f;
        SliderHapiness.value = 1f;
        SliderHungriness.value = 1f;
        SliderEnergy.value = 1f;
        SliderEvolution.value = 0f;
    }

    public void HealthTween(bool enable)
    {
        Highlight(SliderHealth, enable);
    }

    public void HapinessTween(bool enable)
    {
        Highlight(SliderHapiness, enable);
    }

    public void HungrinessTween(bool enable)
    {
        Highlight(SliderHungriness, enable);
    }

    public void EnergyTween(bool enable)
    {
        Highlight(SliderEnergy, enable);
    }

    public void EvolutionTween(bool enable)
    {
        Highlight(SliderEvolution, enable);
    }

    static void Highlight(Slider slider, bool enable)
    {
        var gauge = slider.transform;
        gauge.DOKill();
        gauge.localScale = Vector3.one;

        if (enable)
        {
            gauge.DOScale(1.2f, 0.4f).SetLoops(-1, LoopType.Yoyo);
        }
    }
}
