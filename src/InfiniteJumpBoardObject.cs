/*
 * Per-frame behaviour for spawned board objects: it reports when the object falls far enough below
 * the followed camera, can bounce it horizontally between the screen edges, and pulls coins toward
 * the pet while a magnet is active. The board manager sets SmoothCam and OnObjectDisappear after
 * spawning.
 */
using System;
using UnityEngine;

public class InfiniteJumpBoardObject : MonoBehaviour
{
	public JumpObjectType Type;
	public bool Moving;
	[HideInInspector]
	public InfiniteJumpSmoothFollowCamera SmoothCam;
	private Collider2D _Collider;
	private Vector3 _screenSize;
	private Vector3 _screenSizeWP;
	private float xSize;
	private float YPosition;

	public System.Action<GameObject> OnObjectDisappear;
	private float m_lifeTime;

	private Vector3 _direction = Vector3.right;
	public float MoveSpeed = 1.5f;
	// Use this for initialization
	void Start ()
	{
		_screenSize = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, 0));
		_screenSizeWP = Camera.main.ScreenToViewportPoint(new Vector3(Screen.width, Screen.height, 0));
		_Collider = GetComponent<BoxCollider2D>();
		xSize = _Collider.bounds.size.x;
		YPosition = transform.position.y;
	}
	
	// Update is called once per frame
	void Update ()
	{
		Vector3 camPosition = Camera.main.WorldToViewportPoint(SmoothCam.transform.position);
		Vector3 objPosition = Camera.main.WorldToViewportPoint(_Collider.bounds.max);
		// Compared in viewport units: the callback fires once the camera is more than three
		// quarters of a screen above the collider's top, and fires again every frame while the
		// object stays active.
		if (camPosition.y > (objPosition.y + _screenSizeWP.y * 0.75f))
		{
			if (OnObjectDisappear != null)
			{
				OnObjectDisappear(gameObject);
			}
		}

		if (Moving)
		{
			// Direction flips when a collider edge passes the screen's world x limit on either
			// side.
			if (transform.position.x - _Collider.bounds.extents.x < -_screenSize.x)
			{
				_direction = Vector3.right;
			}else if (transform.position.x + _Collider.bounds.extents.x > _screenSize.x)
			{
				_direction = Vector3.left;
			}

			transform.position += _direction * Time.deltaTime * MoveSpeed;
		}

		if (Type == JumpObjectType.COIN && InfiniteJumpPet.Instance.MagnetTime>0f)
		{
			Vector3 dirMagnet = InfiniteJumpPet.Instance.transform.position - transform.position;
			// Pulls only within 10 units, at 5 units per second; a zero distance is skipped so a
			// zero vector is never normalized.
			if (dirMagnet.magnitude < 10f && dirMagnet.magnitude > 0f)
			{
				transform.position += dirMagnet.normalized*5f*Time.deltaTime;
			}
		}
	}
}
