using UnityEngine;

/// <summary>
/// Pooled shot of the pet (Enemy false) or of a monster (Enemy true). It travels along its own up
/// axis and goes back to the pool, by being deactivated, when it bursts or leaves the screen.
/// </summary>
public class InvaderBullet : MonoBehaviour
{
    public bool Enemy;
    public float Speed = 10f;

    private Vector3 _screenSize;

    private void Start()
    {
        _screenSize = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, 0));
    }

    private void Update()
    {
        transform.position += transform.up * Time.deltaTime * Speed;

        if (transform.position.y > _screenSize.y || transform.position.y < -_screenSize.y)
        {
            gameObject.SetActive(false);
        }
    }

    public void Burst()
    {
        gameObject.SetActive(false);
    }
}
