/*
 * Moves five cloud layers upward by different distances and speeds when Scroll is called, while
 * fading each of them out over two seconds.
 */
using DG.Tweening;
using UnityEngine;

public class StartCloudController : MonoBehaviour
{
	public			GameObject		CloudFront01;
	public			GameObject		CloudFront02;
	public			GameObject		CloudBack01;
	public			GameObject		CloudBack02;
	public			GameObject		CloudBack03;

	public void Scroll()
	{
		// Full visible height of the orthographic camera; offsets are multiples of it, e.g. size 5
		// gives height 10 and a 1.5 multiple moves 15 units.
		var height = Camera.main.orthographicSize * 2.0f;

		var pos = CloudFront01.transform.position;
		pos.y += height * 1.5f;
		CloudFront01.transform.DOMove(pos, 2f);

		pos = CloudFront02.transform.position;
		pos.y += height * 1.5f;
		CloudFront02.transform.DOMove(pos, 1.8f);

		pos = CloudBack01.transform.position;
		pos.y += height * 1.5f;
		CloudBack01.transform.DOMove(pos, 2f);

		pos = CloudBack02.transform.position;
		// The second and third back clouds travel farther in less time than the rest, so the
		// layers separate as they leave.
		pos.y += height * 1.6f;
		CloudBack02.transform.DOMove(pos, 1.75f);

		pos = CloudBack03.transform.position;
		pos.y += height * 1.7f;
		CloudBack03.transform.DOMove(pos, 1.5f);

		CloudFront01.GetComponent<SpriteRenderer>().DOFade(0f, 2f);
		CloudFront02.GetComponent<SpriteRenderer>().DOFade(0f, 2f);
		CloudBack01.GetComponent<SpriteRenderer>().DOFade(0f, 2f);
		CloudBack02.GetComponent<SpriteRenderer>().DOFade(0f, 2f);
		CloudBack03.GetComponent<SpriteRenderer>().DOFade(0f, 2f);
	}
}
