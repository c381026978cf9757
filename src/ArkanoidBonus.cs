/*
 * A falling pickup that moves down at _fallSpeed units per second and grows as it descends,
 * removing itself once its sprite's top drops below the lower limit. Touching an object named
 * "Racket" hands it to ArkanoidGameHandler.AddActiveBonus, spawns obtainFX at the offset and
 * destroys it.
 */
using Pelnerix.OMG.Audio;
using UnityEngine;

public class ArkanoidBonus : MonoBehaviour
{
    private SpriteRenderer _sprite;

    private Vector3 _screenSize;

    private float _baseScale;

    private float _fallSpeed = 3;

    public ArkanoidBonusType BonusType;

    public GameObject obtainFX;

    public GameObject DestroyFX;

    public Vector3 obtainFXOffset;

    public float Duration;

    void Start()
    {
        _sprite = GetComponentInChildren<SpriteRenderer>();
        // World position of the top-right screen corner. Update uses its negated y as the lower
        // limit.
        _screenSize = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, 0));
        _baseScale = transform.localScale.x;
    }

    void Update()
    {
        if (_sprite.bounds.max.y >= -_screenSize.y)
        {
            transform.Translate(Vector3.down * Time.deltaTime * _fallSpeed);
            // Scale grows with distance from y = 0. With _baseScale 1, a bottom edge at 0 gives
            // 0.5, and one at -5.75 gives 0.25 + 0.5 = 0.75.
            float scale = Mathf.Abs(_sprite.bounds.min.y / -11.5f) * _baseScale / 2f + (_baseScale / 2f);
            transform.localScale = new Vector3(scale, scale, 1);
        }
        else
        {
            Destroy(gameObject);
        }
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        GameObject obj = other.gameObject;
        if (obj.name == "Racket")
        {
            AudioManager.Play("event:/GAME/Arcanoid/GAM_Arcanoid_BonusTake");
            ArkanoidGameHandler.Instance.AddActiveBonus(this);
            Instantiate(obtainFX, transform.position + obtainFXOffset, Quaternion.identity);
            Destroy(gameObject);
        }
    }
}
