using System;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// An item of the tutorial's menu, dragged onto the pet. It can be dragged once Init gives it the
/// pet; dropped on the pet's collider it is used once: the pet plays the use sequence, then the
/// callback runs. Dropped elsewhere it goes back to its place.
/// </summary>
public class TutoItem : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    private PetAnimationHandler _pet;
    private AnimationSequenceData _useSequence;
    private AnimationSequenceData _waitSequence;
    private Action _onUsed;
    private Vector3 _origin;

    /// <param name="waitSequence">Played by the pet while the item is not given.</param>
    public void Init(PetAnimationHandler pet, AnimationSequenceData useSequence, AnimationSequenceData waitSequence, Action onUsed)
    {
        _pet = pet;
        _useSequence = useSequence;
        _waitSequence = waitSequence;
        _onUsed = onUsed;
        _pet.PlayAnimLoop(_waitSequence, true);
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        if (_pet == null)
        {
            return;
        }

        _origin = transform.position;
        _pet.PlayItemFlying(true, _useSequence);
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (_pet == null)
        {
            return;
        }

        Vector3 pos = Camera.main.ScreenToWorldPoint(eventData.position);
        transform.position = new Vector3(pos.x, pos.y, _origin.z);
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (_pet == null)
        {
            return;
        }

        transform.position = _origin;
        var pet = _pet;
        pet.PlayItemFlying(false);

        Vector3 dropPos = Camera.main.ScreenToWorldPoint(eventData.position);
        var hit = Physics2D.Raycast(dropPos, Vector2.zero);
        if (hit.collider == null || hit.collider.gameObject != pet.gameObject)
        {
            pet.PlayAnimLoop(_waitSequence, true);
            return;
        }

        _pet = null;
        gameObject.SetActive(false);
        pet.PlayAnimOneShot(_useSequence, _onUsed, true);
    }
}
