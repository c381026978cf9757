using DG.Tweening;
using UnityEngine;

/// <summary>
/// The pointing hands of the tutorial scene: a shown hand taps in a loop.
/// </summary>
public class TutorialHandController : MonoBehaviour
{
    public GameObject HandEgg;

    public void EnableHandEgg(GameObject hand, bool enable)
    {
        hand.transform.DOKill();
        hand.transform.localScale = Vector3.one;
        hand.SetActive(enable);

        if (enable)
        {
            hand.transform.DOScale(0.8f, 0.4f).SetLoops(-1, LoopType.Yoyo);
        }
    }
}
