/*
 * A decoration slot shows one item's sprite pinned into a chosen corner of its BoxCollider2D. It
 * also runs in edit mode, so placement updates in the editor. On Start, unless ForcePosition is
 * set, TopLeft and TopRight slots are pushed flush to the matching screen edge. Every frame, when
 * the shown sprite has changed, it is re-anchored to the corner. SetDecoration, InitWithItem and
 * DeleteItem change the item. FadeDecoration starts a looping blink preview, which any of them
 * ends through ResetSpriteRenderer.
 */
using DG.Tweening;
using UnityEngine;
using Pelnerix.OMG.Audio;

[ExecuteInEditMode]
public class Decoration : MonoBehaviour {

    public SpriteRenderer SpriteRenderer;

    [HideInInspector]
    public int ItemId = -1;

    /// <summary>
    /// The last sprite that was positioned. Re-anchoring happens only when the renderer's sprite
    /// differs from it, and the null set in Start lets a sprite already in the scene be placed on
    /// the first Update.
    /// </summary>
    private Sprite _currentSprite;

    public DecorationPositionType DecorationPositionType;

    private Collider2D _collider;

    private Sequence _sequence;

    public bool ForcePosition = false;



    // Use this for initialization
    private void Start () {
        _currentSprite = null;

        _collider = GetComponent<BoxCollider2D>();

        if (!ForcePosition)  {
            // This is the world point at the screen's top-right corner. With the camera centred on
            // x = 0, -cameraMax.x is the left edge.
            var cameraMax = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, 0));
            switch (DecorationPositionType) {
                case DecorationPositionType.TopLeft:
                    // Shifts the slot in by half the collider width, so its left side lies on the
                    // screen's left edge. TopRight mirrors this on the right.
                    transform.localPosition = new Vector3(-cameraMax.x + _collider.bounds.size.x / 2, transform.position.y, transform.position.z);
                    break;
                case DecorationPositionType.TopRight:
                    transform.localPosition = new Vector3(cameraMax.x - _collider.bounds.extents.x, transform.position.y, transform.position.z);
                    break;
            }
        }
    }
	
	private void Update () {
        // Fetched lazily, so CheckSpritePosition has bounds to read even if Start has not cached
        // the collider.
        if (!_collider)
        {
            _collider = GetComponent<BoxCollider2D>();
        }

		CheckSpritePosition();
	}

    /// <summary>
    /// Centres the sprite inside the corner so its edges touch the collider's bounds. With collider
    /// min (0, 0) and sprite extents (0.5, 0.25), BottomLeft puts the centre at (0.5, 0.25). The z
    /// coordinate is kept.
    /// </summary>
    void CheckSpritePosition()
    {
        if (SpriteRenderer.sprite != _currentSprite) 
        {
            float x = -1;
            float y = -1;

            switch (DecorationPositionType)
            {
                case DecorationPositionType.BottomLeft:
                    x = _collider.bounds.min.x + SpriteRenderer.bounds.extents.x;
                    y = _collider.bounds.min.y + SpriteRenderer.bounds.extents.y;
                    break;
                case DecorationPositionType.BottomRight:
                    x = _collider.bounds.max.x - SpriteRenderer.bounds.extents.x;
                    y = _collider.bounds.min.y + SpriteRenderer.bounds.extents.y;
                    break;
                case DecorationPositionType.TopLeft:
                    x = _collider.bounds.min.x + SpriteRenderer.bounds.extents.x;
                    y = _collider.bounds.max.y - SpriteRenderer.bounds.extents.y;
                    break;
                case DecorationPositionType.TopRight:
                    x = _collider.bounds.max.x - SpriteRenderer.bounds.extents.x;
                    y = _collider.bounds.max.y - SpriteRenderer.bounds.extents.y;
                    break;
            }

            SpriteRenderer.transform.position = new Vector3(x, y, SpriteRenderer.transform.position.z);
            _currentSprite = SpriteRenderer.sprite;
        }
    }

    /// <summary>
    /// Stops any blink preview and places the sprite immediately instead of waiting for Update. It
    /// then fades in from transparent over 0.25 s with a half-second scale shake.
    /// </summary>
    public void SetDecoration(DecorationItemInfo decorationItemInfo) {
        ItemId = decorationItemInfo.ItemId;
        ResetSpriteRenderer();
        var sprite = decorationItemInfo.Icon;
        SpriteRenderer.sprite = sprite;
        CheckSpritePosition();

        SpriteRenderer.color = new Color(1f, 1f, 1f, 0);
        SpriteRenderer.DOFade(1, 0.25f);
        SpriteRenderer.transform.DOShakeScale(0.5f, Vector3.one * 0.5f);
    }

    private void ResetSpriteRenderer() {
        // Ends the FadeDecoration loop without jumping to its end, then restores an opaque white
        // tint.
        _sequence.Kill(false);
        SpriteRenderer.color = Color.white;
    }

    public void DeleteItem() {
        AudioManager.Play("event:/GUI/GUI_Furniture");
        ResetSpriteRenderer();
        ItemId = -1;
        SpriteRenderer.sprite = null;
    }

    /// <summary>
    /// Loads a slot without animation. An unknown id, or an item that is not a decoration, leaves
    /// the slot empty.
    /// </summary>
    public void InitWithItem(int itemId) {
        ResetSpriteRenderer();
        if (!ItemManager.Instance.ItemsInfos.ContainsKey(itemId)) {
            ItemId = -1;
            SpriteRenderer.sprite = null;
            return;
        }

        var info = ItemManager.Instance.ItemsInfos[itemId];
        var decoInfo = info as DecorationItemInfo;

        if (decoInfo == null) {
            ItemId = -1;
            SpriteRenderer.sprite = null;
            return;
        }
        ItemId = itemId;
        SpriteRenderer.sprite = decoInfo.Icon;
    }

    /// <summary>
    /// A preview that blinks between transparent black and white, 1 s each way, forever. It sets no
    /// ItemId and runs until another method calls ResetSpriteRenderer.
    /// </summary>
    public void FadeDecoration(DecorationItemInfo decorationItemInfo) {
        Sprite sprite = decorationItemInfo.Icon;
        SpriteRenderer.sprite = sprite;
        _sequence = DOTween.Sequence();
        _sequence
            .Append(SpriteRenderer.DOColor(new Color(0, 0, 0, 0), 1))
            .Append(SpriteRenderer.DOColor(new Color(1, 1, 1), 1))
            .SetLoops(-1)
            .Play();
    }
}
