/*
 * Drives two gauge needles from the pet's dirtiness and weight. Accelerator turns a stat into a
 * 0–1 fraction, rotates its needle and sets a material value. AcceleratorControler draws both
 * gauges once from current data, then subscribes them to the data controller's update events until
 * it is destroyed.
 */
using System.Linq;
using DG.Tweening;
using UnityEngine;

public class Accelerator : MonoBehaviour
{
    /// <summary>
    /// Needle angle in degrees at a full gauge; the negative sign turns the needle clockwise as the
    /// value rises.
    /// </summary>
    private const int MaxAngleValue = -105;

    public GameObject NeedleRoot;
    public AcceleratorType Type;

    public UnityEngine.UI.Image image;

    /// <summary>
    /// Clamps to 0–1 and maps it linearly onto 0..MaxAngleValue, so 0.5 gives -52.5 degrees,
    /// reached over one second with an OutQuart ease.
    /// </summary>
    private void SetValue(float value)
    {
        value = Mathf.Clamp01(value);
        var angle = value * Accelerator.MaxAngleValue;

        DOTween.Sequence().Append(NeedleRoot.transform.DORotate(new Vector3(0, 0, angle), 1).SetEase(Ease.OutQuart).Play());
        // The material reads the same clamped fraction, so the shader fill and the needle stay in
        // step.
        image.material.SetFloat("_Percent", value);
    }

    /// <summary>
    /// The delta is ignored; the current stat is read from the controller and divided by the shared
    /// maximum. For any Type other than DIRTY or WEIGHTNESS, val stays 0 and the needle returns to
    /// rest.
    /// </summary>
    public void OnValueChange(PetDataController controler, float delta)
    {
        var val = 0f;

        if (Type == AcceleratorType.DIRTY)
        {
            val = controler.Dirtiness / PetSettingsHandler.Instance.PetSettings.DEFAULT_MAX_VALUE;
        }

        if (Type == AcceleratorType.WEIGHTNESS)
        {
            val = controler.Weight / PetSettingsHandler.Instance.PetSettings.DEFAULT_MAX_VALUE;
        }

        SetValue(val);
    }
}

public class AcceleratorControler : MonoBehaviour
{
    public Accelerator DirtyAccelerator;
    public Accelerator WeightAccelerator;

    private void Awake()
    {
    }

    /// <summary>
    /// Unsubscribes from the controller GameHandler holds now, which only works if it is the same
    /// one passed to PlugToData.
    /// </summary>
    private void OnDestroy()
    {
        var dataController = GameHandler.Instance.PetDataController;

        dataController.OnDirtinessUpdate -= DirtyAccelerator.OnValueChange;
        dataController.OnWeightUpdate -= WeightAccelerator.OnValueChange;
    }

    public void PlugToData(PetDataController dataController)
    {
        // A zero-delta call draws the current values at once, before the first update event.
        DirtyAccelerator.OnValueChange(dataController, 0);
        WeightAccelerator.OnValueChange(dataController, 0);

        dataController.OnDirtinessUpdate += DirtyAccelerator.OnValueChange;
        dataController.OnWeightUpdate += WeightAccelerator.OnValueChange;
    }
}
