/*
 * Lets a player drag the shape held by one slot. Begin drag lifts the child shape under the game
 * handler and enlarges it; each drag step moves it after the pointer and asks the game to
 * highlight where it would land. End drag asks the game to drop it, then destroys it on success or
 * returns it to the slot otherwise. The moving shape is static, so it is shared by all slots.
 */
using Pelnerix.OMG.Audio;
using UnityEngine;
using UnityEngine.EventSystems;

public class TenTenShapeSlot : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    private TenTenGameHandler _game;
    /// <summary>
    /// Shared across every slot, so only one shape is in flight at a time.
    /// </summary>
    private static TenTenShape _movingShape;
    private bool _dragActivated = false;

    private void Awake()
    {
        _game = GetComponentInParent<TenTenGameHandler>();
    }

    public void ActivateDrag(bool activate)
    {
        _dragActivated = activate;
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        if (!_dragActivated) return;

        AudioManager.Play("event:/GAME/1010/GAM_1010_FormPick");

        // A shape still in flight is reparented under this slot and centered before the new one is
        // picked up.
        if (_movingShape != null)
        {
            _movingShape.transform.SetParent(transform, false);
            _movingShape.transform.localPosition = Vector3.zero;
        }

        _movingShape = GetComponentInChildren<TenTenShape>();
        _movingShape.transform.SetParent(_game.transform, false);
        // Enlarged while dragged; OnEndDrag sets the scale back to 1.
        _movingShape.transform.localScale = Vector3.one * 1.5f;
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (!_dragActivated) return;

        var worldPoint = Camera.main.ScreenToWorldPoint(eventData.position);
        var x = worldPoint.x;
        // Places the shape 1.5 world units above the pointer, at the slot's depth.
        var y = worldPoint.y + 1.5f;
        var z = transform.position.z;
        _movingShape.transform.position = new Vector3(x, y, z);
        _game.Highlight(_movingShape);
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        // Does not check _dragActivated; it does nothing only when no shape is moving.
        if (_movingShape == null) return;

        AudioManager.Play("event:/GAME/1010/GAM_1010_FormDrop");

        _movingShape.transform.localScale = Vector3.one;
        // A successful drop destroys the dragged object; a failed one puts it back in this slot at
        // its center.
        if (_game.Drop(_movingShape))
        {
            Destroy(_movingShape.gameObject);
        }
        else
        {
            _movingShape.transform.SetParent(transform, false);
            _movingShape.transform.localPosition = Vector3.zero;
        }
        _movingShape = null;
    }
}
