/*
 * Drives the pet from touch input once the game is running, and plays the pet's intro slide; the
 * pet ignores moves until ForceInvaderStart sets Started.
 */
using System.Collections;
using UnityEngine;

public class InvaderInputManager : MonoBehaviour
{
	public Vector3 MoveSpeed = new Vector3(0.2f, 0, 0);

	void Update ()
	{
		bool gameStarted = CommonMiniGameHandler.Instance.GameStarted;
		bool gameOver = CommonMiniGameHandler.Instance.IsGameOver();
		if (!gameStarted || gameOver)
			return;

		ProcessTouchDeviceInput();
	}

	private void ProcessTouchDeviceInput()
	{
		// A zero move is sent first each frame, so the pet stops when there is no touch.
		MovePet(Vector3.zero);
		if (Input.touchCount <= 0)
		{
			return;
		}
		Touch touch = Input.GetTouch(0);

		if (touch.phase == TouchPhase.Ended)
		{
			return;
		}

		Vector3 touchPosition = Camera.main.ScreenToWorldPoint(touch.position);
		float deltaX = touchPosition.x - InvaderPet.Instance.transform.position.x;

		// Uses a 0.5 unit dead zone around the first touch and moves 10 units per second toward
		// it.
		if (deltaX > 0.5)
		{
			MovePet(new Vector3(10, 0, 0) * Time.deltaTime);
		}
		else if (deltaX < -0.5)
		{
			MovePet(new Vector3(-10, 0, 0) * Time.deltaTime);
		}
	}

	private void ProcessEditorInput()
	{
		MovePet(Vector3.zero);
		if (Input.GetKey(KeyCode.LeftArrow))
		{
			MovePet(new Vector3(-10, 0, 0) * Time.deltaTime);
		}

		if (Input.GetKey(KeyCode.RightArrow))
		{
			MovePet(new Vector3(10, 0, 0) * Time.deltaTime);
		}
	}

	public void MovePet(Vector3 direction)
	{
		// Moves are dropped until the intro has finished.
		if (!InvaderPet.Instance.Started)
			return;
		InvaderPet.Instance.Move(direction);
	}

	public IEnumerator ForceInvaderStart()
	{
		InvaderPet invaderPet = InvaderPet.Instance;
		invaderPet.ResetPosition();
		float time = 0.0f;
		Vector3 initPos = invaderPet.transform.position;
		// Over 2 seconds, a Back ease-out moves x from its reset value to 0, overshooting slightly
		// before it settles.
		while (time < 2)
		{
			time += Time.deltaTime;
			float fctor = (float) Back.EaseOut(time, 0f, 1f, 2f);

			invaderPet.transform.position = new Vector3(initPos.x - initPos.x * fctor, initPos.y, initPos.z);
			yield return new WaitForEndOfFrame();
		}
		InvaderPet.Instance.Started = true;
	}
}
