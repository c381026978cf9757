/*
 * Spins the image endlessly at constant speed, one full turn per Duration seconds, clockwise by
 * default and counterclockwise when Clockwise is false.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

[RequireComponent(typeof(Image))]
public class TurningWheel : MonoBehaviour
{
    public bool Clockwise = true;
    public float Duration = 5f;
    private Image _image;
    private void Start()
    {
        _image = GetComponent<Image>();
        var d = Clockwise ? Vector3.back : Vector3.forward;
        _image.transform.DORotate(d*360, Duration, RotateMode.FastBeyond360).SetEase(Ease.Linear).SetLoops(-1).Play();
    }
}
