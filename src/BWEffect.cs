/*
 * Drives a black-and-white screen effect. Activate starts a timed fade of Duration seconds in
 * either direction, and SetMask limits the effect to a masked region whose position is tweened.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class BWEffect : MonoBehaviour
{
    public float Duration;
    public float Intensity;
    public Texture2D mask;
    public GraphicRaycaster MainRayCaster;

	bool _active;
	bool _fadeIn;
	bool _useMask;

    float _timer;

    Material material;

    public float multiplier = 0.1f;

    bool _positionChanged = false;

    public Vector2 MaskPosition = new Vector2(0.5f, 0.5f);
    public Vector2 MaskScale = new Vector2(1, 1);

    public void Activate(bool fadeIn)
    {
        // With no raycaster assigned, Activate returns without starting the effect.
        if (MainRayCaster == null)
            return;
        MainRayCaster.enabled = !fadeIn;

        _active = true;
        _fadeIn = fadeIn;
        _timer = Duration;
    }

    void Awake()
    {
        material = new Material(Shader.Find("Hidden/BWDiffuse"));
    }

    public void SetMask(Vector2 maskScale, Vector2 maskPosition)
    {
        _useMask = true;
        _positionChanged = true;
        // MaskPosition moves to the target over 0.5 s, and _positionChanged stays true until that
        // tween completes, while the scale changes at once.
        DOTween.To(() => MaskPosition, v => MaskPosition = v, maskPosition, 0.5f)
            .OnComplete(() => _positionChanged = false);
        MaskScale = maskScale;
    }
}
