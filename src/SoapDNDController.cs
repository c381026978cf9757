/*
 * Lets the player drag a soap image across the screen with a bubble particle effect following it,
 * while pet gestures are turned off. Each drag step moves the soap to the pointer plus a fixed
 * world offset, then box-casts at that point. A timer in _pooDragDuration runs only while the cast
 * hits something and the soap keeps moving. Ending the drag puts the soap back where it started
 * and hides the bubbles.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class SoapDNDController : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    public Image Image;


    private const float PooDragDuration = 1.0f;

    private Vector3 _lastPosition;
    private Vector3 _offset;
    private float _originX;
    private float _originY;
    private GameObject _particlesGo;
    /// <summary>
    /// -1 means no contact; from 0 upward it is the seconds spent moving over a hit.
    /// </summary>
    private float _pooDragDuration = -1;

    public void OnBeginDrag(PointerEventData eventData)
    {
        PetGestures.Instance.Activate(false);
        _particlesGo.SetActive(true);
        // Start position saved so Reset can put the soap back on the same x/y.
        _originX = transform.position.x;
        _originY = transform.position.y;

        var rectTransform = Image.rectTransform;
        // World point for half the image width right of the screen centre, at the soap's depth;
        // OnDrag adds it to the pointer's world position.
        _offset = Camera.main.ScreenToWorldPoint(new Vector3(rectTransform.rect.width / 2 + Screen.width / 2, Screen.height / 2, transform.position.z));
    }

    public void OnDrag(PointerEventData eventData)
    {
        Vector2 mousePos = eventData.position;

        var newPos = Camera.main.ScreenToWorldPoint(mousePos) + _offset;
        transform.position = new Vector3(newPos.x, newPos.y, transform.position.z);
        _particlesGo.transform.position = new Vector3(newPos.x, newPos.y, transform.position.z);

        // 0.2 x 0.2 box cast with zero direction, so it tests only the overlap at newPos, filtered
        // by layer mask 512.
        var castHit = Physics2D.BoxCast(newPos, new Vector2(0.2f, 0.2f), 0f, Vector2.zero, float.PositiveInfinity, 512);

        if (castHit.collider == null)
        {
            _pooDragDuration = -1f;
            return;
        }

        // First frame of contact starts the timer at 0 without adding time.
        if (_pooDragDuration == -1)
        {
            _pooDragDuration = 0;
            _lastPosition = newPos;
            return;
        }

        // Time adds up only on frames where the soap moved, so holding still over a hit does not
        // count.
        if (_lastPosition != newPos)
            _pooDragDuration += Time.deltaTime;

        _lastPosition = newPos;

        // Once it passes PooDragDuration (1 s), the timer goes back to -1, and the next hit starts
        // counting again from 0.
        if (_pooDragDuration > PooDragDuration)
            _pooDragDuration = -1f;
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        Reset();
    }

    private void Awake()
    {
        // The bubble system is created once per soap and kept hidden until a drag begins.
        var asset = Resources.Load("Prefabs/inGameFeedback/BubblesParticleSystem");
        _particlesGo = (GameObject)Instantiate(asset);
        _particlesGo.SetActive(false);
    }

    public void Reset()
    {
        _pooDragDuration = -1;
        _particlesGo.SetActive(false);
        PetGestures.Instance.Activate(true);
        transform.position = new Vector3(_originX, _originY, transform.position.z);
    }
}
