/*
 * Parallax background that shifts four layers sideways with device tilt. Tilt combines the gyro's
 * y rotation rate with the scaled accelerometer x. Each layer moves by its own factor, and layer 1
 * moves opposite to the rest. Each frame, offsets are also eased back toward x = 0, so the view
 * recentres when the device is held still. A frame's move is dropped entirely if any layer would
 * reveal its edge.
 */
using UnityEngine;

public class GyroBackground : MonoBehaviour
{
    public GameObject Layer01;
    public GameObject Layer02;
    public GameObject Layer03;
    public GameObject Layer04;
    public SpriteRenderer Background01;
    public SpriteRenderer Background02;
    public SpriteRenderer Background03;
    public SpriteRenderer Background04;
    private float _screenHeight;
    private float _screenWidth;
    private const float Delta01 = -0.015f;
    private const float Delta02 = 0.015f;
    private const float Delta03 = 0.03f;
    private const float Delta04 = 0.045f;

    private void Awake()
    {
        Input.gyro.enabled = true;
        // World-space view size from the orthographic camera. A size of 5 on a 1080x1920 screen
        // gives a height of 10 and a width of 5.625.
        _screenHeight = Camera.main.orthographicSize * 2f;
        _screenWidth = _screenHeight / Screen.height * Screen.width;
    }

    private void Update()
    {
        float tilt = 0f;
        tilt += Input.gyro.rotationRate.y;
        tilt += Input.acceleration.x * 3.33f;
        float width01 = Background01.bounds.size.x;
        float width02 = Background02.bounds.size.x;
        float width03 = Background03.bounds.size.x;
        float width04 = Background04.bounds.size.x;
        Vector3 position01 = Layer01.transform.position;
        Vector3 position02 = Layer02.transform.position;
        Vector3 position03 = Layer03.transform.position;
        Vector3 position04 = Layer04.transform.position;
        // Lerp toward 0 by deltaTime equals offset * (1 - deltaTime). At 60 fps this removes about
        // 1.7% of the offset each frame.
        float newX01 = Mathf.Lerp(position01.x+(tilt*Delta01), 0f, Time.deltaTime);
        float newX02 = Mathf.Lerp(position02.x+(tilt*Delta02), 0f, Time.deltaTime);
        float newX03 = Mathf.Lerp(position03.x+(tilt*Delta03), 0f, Time.deltaTime);
        float newX04 = Mathf.Lerp(position04.x+(tilt*Delta04), 0f, Time.deltaTime);
        // A layer must still cover half the screen past its offset. A width of 8 with a screen
        // width of 5.625 allows |x| up to 1.1875. One failing layer freezes all four, which keeps
        // their relative offsets together.
        if (Mathf.Abs(newX01) + _screenWidth * 0.5f > width01 * 0.5f)
        {
            return;
        }
        if (Mathf.Abs(newX02) + _screenWidth * 0.5f > width02 * 0.5f)
        {
            return;
        }
        if (Mathf.Abs(newX03) + _screenWidth * 0.5f > width03 * 0.5f)
        {
            return;
        }
        if (Mathf.Abs(newX04) + _screenWidth * 0.5f > width04 * 0.5f)
        {
            return;
        }
        Layer01.transform.position = new Vector3(newX01, position01.y, position01.z);
        Layer02.transform.position = new Vector3(newX02, position02.y, position02.z);
        Layer03.transform.position = new Vector3(newX03, position03.y, position03.z);
        Layer04.transform.position = new Vector3(newX04, position04.y, position04.z);
    }
}
