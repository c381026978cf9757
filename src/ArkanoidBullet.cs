/*
 * A machine-gun bullet that flies along its local up axis at Speed units per second. On a trigger
 * contact with anything but a ball, it hits the touched brick if there is one, spawns DestroyFX
 * and destroys itself.
 */
using UnityEngine;

public class ArkanoidBullet : MonoBehaviour
{
    private Vector3 _screenSize;

    public GameObject DestroyFX;

    public float Speed = 15f;

    void Start()
    {
        _screenSize = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, 0));
    }

    void Update()
    {
        transform.position += transform.up * Time.deltaTime * Speed;
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.GetComponent<ArkanoidBall>())
        {
            return;
        }
        ArkanoidBloc arkanoidBloc = other.gameObject.GetComponent<ArkanoidBloc>();
        if (arkanoidBloc)
        {
            arkanoidBloc.Hit();
        }
        Instantiate(DestroyFX, transform.position, Quaternion.identity);
        Destroy(gameObject);
    }
}
