/*
 * Destroys this object's parent Duration seconds after Start, but only when DestroyAtAnimationEnd
 * is set.
 */
using DG.Tweening;
using UnityEngine;

[RequireComponent(typeof(Animator))]
public class AnimatedImage : MonoBehaviour
{
    public Animator Animator;

    public bool DestroyAtAnimationEnd;

    public float Duration;

    private void Start()
    {
        if (DestroyAtAnimationEnd)
            Destroy(gameObject.transform.parent.gameObject, Duration);
    }

    private void Update()
    {

    }
}
