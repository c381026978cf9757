/*
 * Unity runs Start as a coroutine that plays a one-shot reward animation: the background darkens,
 * the cup then the star scale in, both fade out, and the object destroys itself about 2.8 seconds
 * in.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class VictoryReward : MonoBehaviour

{
    public GameObject BG ;
    public GameObject Etoile ;
    public GameObject Coupe ;
    IEnumerator Start()
    {
        
        // Starting transparent and at zero scale lets the tweens below grow each element in from
        // nothing.
        BG.GetComponent<Image>().color = new Color(0, 0, 0, 0);
        Coupe.transform.localScale = Vector3.zero;
        Etoile.transform.localScale = Vector3.zero;
        DOTween.Sequence().Append(
            BG.GetComponent<Image>().DOFade(0.5f, 0.2f)).Play();
        yield return new WaitForSeconds(.3f);
        DOTween.Sequence().Append(Coupe.transform.DOScale(Vector3.one, 0.3f).SetEase(Ease.InOutBounce, 1.3f)).Play();
        yield return new WaitForSeconds(.5f);
        DOTween.Sequence().Append(Etoile.transform.DOScale(Vector3.one, 0.3f).SetEase(Ease.InOutBounce, 1.3f)).Play();
        yield return new WaitForSeconds(1.5f);
        DOTween.Sequence().Append(Etoile.GetComponent<Image>().DOFade(0f, 0.5f)).Play();
        DOTween.Sequence().Append(Coupe.GetComponent<Image>().DOFade(0f, 0.5f)).Play();
        yield return new WaitForSeconds(.5f);
        // Waiting out the 0.5 second fade first keeps both images on screen until they are fully
        // faded.
        Destroy(this.gameObject);
    }
}
