using System.Collections;
using UnityEngine;

/// <summary>
/// Shakes the main camera around its resting position for Duration seconds, then puts it back.
/// </summary>
public class ShakeCameraController : MonoBehaviour
{
    public float Duration = 0.1f;
    public float Amplitude = 0.1f;

    private Transform _camera;
    private Vector3 _restPosition;
    private float _timer;

    public void Shake()
    {
        // A shake already running is lengthened; the resting position is kept from its start.
        if (_timer <= 0)
        {
            _camera = Camera.main.transform;
            _restPosition = _camera.localPosition;
            _timer = Duration;
            StartCoroutine(ShakeCoroutine());
        }
        else
        {
            _timer = Duration;
        }
    }

    private IEnumerator ShakeCoroutine()
    {
        while (_timer > 0)
        {
            Vector2 offset = Random.insideUnitCircle * Amplitude;
            _camera.localPosition = _restPosition + new Vector3(offset.x, offset.y, 0);
            yield return null;
            _timer -= Time.deltaTime;
        }
        _camera.localPosition = _restPosition;
    }
}
