/*
 * A bonus pickup that falls at a constant speed and grows as it descends. It stops once its
 * sprite's bottom reaches -3.05. On touching the pet it grants its BonusType, spawns an effect and
 * removes itself.
 */
using Pelnerix.OMG.Audio;
using UnityEngine;

public class InvaderBonusGO : MonoBehaviour
{
	public InvaderBonusType BonusType;
	private SpriteRenderer _sprite;

	public GameObject destroyFX;
	public Vector3 destroyFXOffset;

	private float _fallSpeed = 3f;

	private void Start ()
	{
		_sprite = GetComponentInChildren<SpriteRenderer>();
	}

	private void Update ()
	{
		if (_sprite.bounds.min.y <= -3.05f)
		{
			return;
		}

		transform.Translate(Vector3.down * Time.deltaTime * _fallSpeed);

		// Scale grows with depth. With the sprite bottom at -3, |-3 / -11.5| * 0.5 + 0.5 ≈ 0.63;
		// at 0 it is 0.5.
		var scale = Mathf.Abs(_sprite.bounds.min.y / -11.5f) * 0.5f + 0.5f;
		transform.localScale = new Vector3(scale, scale, 1f);
	}

	private void OnTriggerEnter2D (Collider2D other)
	{
		GameObject obj = other.gameObject;
		if (obj.GetComponent<InvaderPet>())
		{
			InvaderPet.Instance.AddActiveBonus(BonusType);
			Instantiate(destroyFX, transform.position + destroyFXOffset, Quaternion.identity);
			Destroy(gameObject);
		}
	}
}
