/*
 * Scrolls the start-screen background up by one and a half screen heights over two seconds, and
 * starts the star animation half a second after Start.
 */
using DG.Tweening;
using GAF.Core;
using System.Collections;
using UnityEngine;

public class StartBackgroundController : MonoBehaviour
{
	public			GameObject				Background;
	[HideInInspector]
	public			GAFBakedMovieClip		Stars;

	void Start ()
	{
		StartCoroutine(PlayStars());
	}

	public void Scroll()
	{
		var height = Camera.main.orthographicSize * 2.0f;
		var pos = Background.transform.position;
		pos.y += height * 1.5f;
		Background.transform.DOMove(pos, 2f);
	}

	IEnumerator PlayStars()
	{
		yield return new WaitForSeconds(.5f);
		Stars.play();
	}
};
