/*
 * Drives one tile of an item list inside a MenuDialog. Init binds an ItemInfo and shows its icon
 * and quantity. It then listens to inventory and decoration events to grey or re-enable the tile
 * and re-sort the MenuList. A quick tap opens the shop on the item, while holding past 0.2 s
 * spawns a tooltip instead. A drag that starts mostly vertical lifts the icon onto the scene and,
 * on release, feeds, heals, decorates, changes the background or dresses the pet according to the
 * item type; a mostly horizontal drag is relayed to the enclosing ScrollRect. The quantity label's
 * text doubles as the tile's state for dragging and sorting.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Pelnerix.OMG;
using Pelnerix.OMG.Audio;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class MenuListItem : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler, IPointerDownHandler, IPointerUpHandler, IComparable<MenuListItem>
{
    /// <summary>
    /// Set by Init; the pointer, drag, event and sort handlers all read it, so Init has to run
    /// before any of them.
    /// </summary>
    [HideInInspector]
    public ItemInfo Item;

    public Image ImgBg;
    public Image ImgItem;
    /// <summary>
    /// Background sprites swapped by Enable (blue) and Disable (grey).
    /// </summary>
    public Sprite BgBlue;
    public Sprite BgGrey;

    public Image ImgQty;
    public Text TxtQty;
    /// <summary>
    /// Put on the icon by Disable and removed by Enable, so the icon renders with this material
    /// only while the tile is disabled.
    /// </summary>
    public Material Grayscale;

    private ScrollRect _scrollRect;
    private MenuList _menuList;

    /// <summary>
    /// Paused sequence built once in Awake and kept alive; each press restarts it and each release
    /// or drag rewinds it.
    /// </summary>
    private Sequence _tooltipSequence;

    /// <summary>
    /// _draggingToScene marks a drag this tile took over, _draggingToScroll one relayed to the
    /// list; either blocks OpenShop on release.
    /// </summary>
    private bool _draggingToScene;
    private bool _draggingToScroll;

    private UiItemTooltip _tooltip;

    /// <summary>
    /// Level passed to the tooltip: the owned count for items whose quantity is a level, otherwise
    /// 0.
    /// </summary>
    private int _level;

    public void OnPointerDown(PointerEventData eventData)
    {
        MenuDialog dialog = GetComponentInParent<MenuDialog>();
        // Ignored while any item of the dialog is being carried; otherwise list inertia is stopped
        // and the 0.2 s tooltip timer starts.
        if (dialog.DragItem) return;

        _scrollRect.StopMovement();
        _tooltipSequence.Restart(true);
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        MenuDialog dialog = GetComponentInParent<MenuDialog>();
        if (dialog.DragItem) return;

        // OpenShop must run before DisableTooltip, which clears _tooltip; in the other order,
        // releasing after a long press would also open the shop.
        OpenShop();
        DisableTooltip();
    }

    private void OpenShop()
    {
        // Only a plain tap reaches the shop: a drag of either kind or a shown tooltip cancels it.
        if (_draggingToScene || _draggingToScroll || _tooltip != null)
            return;

        ShopDialog shopDialog = Instantiate(GameHandler.Instance.ShopPrefab);
        shopDialog.JumpTo(Item);
    }

    private void Awake()
    {
        _scrollRect = GetComponentInParent<ScrollRect>();
        _menuList = GetComponentInParent<MenuList>();

        // The callback at 0.2 s is the long-press threshold; SetAutoKill(false) keeps the sequence
        // usable after it completes so it can be restarted on the next press.
        _tooltipSequence = DOTween.Sequence()
            .InsertCallback(0.2f, EnableTooltip)
            .SetAutoKill(false)
            .Pause();
    }

    private void OnDestroy()
    {
        // Removes the handlers Init added, so the singletons stop calling into this destroyed
        // tile.
        Inventory.Instance.OnQuantityChanged -= OnQuantityChanged;
        BackgroundManager.Instance.OnDecoChanged -= OnDecoChanged;
    }

    public void Init(ItemInfo info)
    {
        Item = info;
        ImgItem.sprite = Item.Icon;

        Inventory.Instance.OnQuantityChanged += OnQuantityChanged;
        BackgroundManager.Instance.OnDecoChanged += OnDecoChanged;

        // An equipped item is shown greyed even when owned, so it sorts with empty items and
        // cannot be dragged out; otherwise the owned count decides.
        int itemCount = Inventory.Instance.GetItemQuantity(Item.ItemId);
        if (BackgroundManager.Instance.IsEquipped(Item.ItemId))
            Disable();
        else if (itemCount > 0)
            Enable(itemCount);
        else
            Disable();
    }

    private void OnDecoChanged(int itemId)
    {
        // Decoration changes carry only an id, so the inventory item is fetched and run through
        // the quantity-change path.
        OnQuantityChanged(Inventory.Instance.GetItem(itemId));
    }

    private void OnQuantityChanged(Item item)
    {
        // Every tile receives every change; only the tile with the same id reacts.
        if (item.ItemId != Item.ItemId)
            return;

        // Same rule as Init, but each branch re-sorts the list because the tile's quantity, and so
        // its place, may have changed.
        int itemCount = item.Quantity;
        if (BackgroundManager.Instance.IsEquipped(Item.ItemId))
        {
            Disable();
            _menuList.Sort();
        }
        else if (itemCount > 0)
        {
            Enable(itemCount);
            _menuList.Sort();
        }
        else
        {
            Disable();
            _menuList.Sort();
        }
    }

    private void Enable(int qty)
    {
        bool level = Item.QuantityIslevel();
        // For level items the count becomes the tooltip level and no badge shows; for other items
        // the badge shows only above one (qty 1 none, qty 3 shows "3"). The text is written in
        // every case because dragging and sorting parse it back.
        _level = level ? qty : 0;
        ImgBg.sprite = BgBlue;
        ImgItem.material = null;
        ImgQty.gameObject.SetActive(!level && qty > 1);
        TxtQty.text = qty.ToString();
    }

    private void Disable()
    {
        ImgBg.sprite = BgGrey;
        ImgItem.material = Grayscale;
        ImgQty.gameObject.SetActive(false);
        // Writing 0 marks the tile as empty for BeginDrag, Drag, EndDrag and CompareTo, which all
        // parse this text.
        TxtQty.text = 0.ToString();
    }

    private void Update()
    {
        // A second finger cancels a pending or shown tooltip.
        if (Input.touchCount > 1)
            DisableTooltip();
    }

    private void EnableTooltip()
    {
        _tooltip = Instantiate(GameHandler.Instance.TooltipPrefab);
        _tooltip.InitTooltipWithItem(Item, _level);
    }

    private void DisableTooltip()
    {
        // Rewinding cancels the timer if it has not fired yet, so a short press never produces a
        // late tooltip.
        _tooltipSequence.Rewind(true);

        if (_tooltip == null)
            return;

        Destroy(_tooltip.gameObject);
        _tooltip = null;
    }

    #region Drag'n'Drop
    public void OnBeginDrag(PointerEventData eventData)
    {
        // Any drag cancels the tooltip, even when another item is already being carried.
        DisableTooltip();

        MenuDialog dialog = GetComponentInParent<MenuDialog>();
        if (dialog.DragItem) return;

        // The first movement picks the mode: delta (2, 6) is mostly vertical and lifts the item;
        // (6, 2), or a tie, scrolls the list.
        if (Mathf.Abs(eventData.delta.y) > Mathf.Abs(eventData.delta.x))
            BeginDrag();
        else
        {
            _draggingToScroll = true;
            // This tile implements the drag handlers, so the EventSystem delivers drags here
            // rather than to the ScrollRect; scroll drags have to be relayed by hand.
            _scrollRect.OnBeginDrag(eventData);
        }
    }

    public void OnDrag(PointerEventData eventData)
    {
        MenuDialog dialog = GetComponentInParent<MenuDialog>();
        // Only the tile whose item is being carried, or any tile when none is, handles the move.
        if (dialog.DragItem && dialog.DragItem != Item) return;

        if (_draggingToScene)
            Drag(eventData);
        else
            _scrollRect.OnDrag(eventData);
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        MenuDialog dialog = GetComponentInParent<MenuDialog>();
        if (dialog.DragItem && dialog.DragItem != Item) return;

        if (_draggingToScene)
            EndDrag(eventData);
        else
        {
            _draggingToScroll = false;
            _scrollRect.OnEndDrag(eventData);
        }
    }

    private void BeginDrag()
    {
        // Set before the quantity check, so on an empty tile the gesture still counts as a scene
        // drag: moves are not relayed to the list and the shop stays shut on release.
        _draggingToScene = true;

        int qty = Int32.Parse(TxtQty.text);
        if (qty <= 0) return;

        // Pet gestures stay off while an item is carried and are turned back on in EndDrag.
        PetGestures.Instance.Activate(false);


        MenuDialog dialog = GetComponentInParent<MenuDialog>();
        dialog.DragItem = Item;
        // Setting DragItem makes the other tiles ignore input; the icon moves under the dialog,
        // keeping its world position, so it can follow the pointer away from this tile.
        ImgItem.transform.SetParent(dialog.transform, true);

        if (Item.ItemType == ItemType.Food)
            BeginDragFood();
        else if (Item.ItemType == ItemType.Treatment)
            BeginDragTreatment();
        else if (Item.ItemType == ItemType.Decoration)
            BeginDragDecoration();
        else if (Item.ItemType == ItemType.Background)
            BeginDragBackground();
        else if (Item.ItemType == ItemType.Skin)
            BeginDragSkin();
    }

    private void Drag(PointerEventData eventData)
    {
        int qty = Int32.Parse(TxtQty.text);
        if (qty <= 0) return;

        Vector3 pos = Camera.main.ScreenToWorldPoint(eventData.position);
        // The converted point's z is dropped, so the icon always sits at z 0.
        ImgItem.transform.position = new Vector3(pos.x, pos.y);
    }

    private void EndDrag(PointerEventData eventData)
    {
        _draggingToScene = false;

        int qty = Int32.Parse(TxtQty.text);
        if (qty <= 0) return;

        PetGestures.Instance.Activate(true);

        MenuDialog dialog = GetComponentInParent<MenuDialog>();
        dialog.DragItem = null;
        // The icon returns to the tile's centre, and the badge is moved last among siblings so it
        // draws above the returned icon.
        ImgItem.transform.SetParent(transform);
        ImgItem.transform.localPosition = Vector3.zero;
        ImgQty.transform.SetAsLastSibling();

        if (Item.ItemType == ItemType.Food)
            EndDragFood(eventData);
        else if (Item.ItemType == ItemType.Treatment)
            EndDragTreatment(eventData);
        else if (Item.ItemType == ItemType.Decoration)
            EndDragDecoration(eventData);
        else if (Item.ItemType == ItemType.Background)
            EndDragBackground(eventData);
        else if (Item.ItemType == ItemType.Skin)
            EndDragSkin(eventData);
    }
    #endregion


    #region Drag'n'Drop nourrir
    private static void BeginDragFood()
    {
        Pet.Instance.PetAnimationHandler.PlayItemFlying(true, AnimationSequences.EatSequence);
    }

    private void EndDragFood(PointerEventData eventData)
    {
        Vector3 screenPos = Camera.main.ScreenToWorldPoint(eventData.position);
        Pet.Instance.PetAnimationHandler.PlayItemFlying(false);
        // A zero-direction ray only tests the drop point against colliders in the given layer
        // mask; with no hit the food is kept, though the flying animation has already stopped.
        if (Physics2D.Raycast(screenPos, Vector2.zero, Mathf.Infinity, 256).collider == null)
            return;

        Pet.Instance.Feed((FoodItemInfo)Item);
    }
    #endregion

    #region Drag'n'Drop soins
    private static void BeginDragTreatment()
    {
        Pet.Instance.PetAnimationHandler.PlayItemFlying(true, AnimationSequences.HappySequence);
    }

    private void EndDragTreatment(PointerEventData eventData)
    {
        Vector3 screenPos = Camera.main.ScreenToWorldPoint(eventData.position);
        Pet.Instance.PetAnimationHandler.PlayItemFlying(false);
        // Same drop test as food; healing happens only on a hit.
        if (Physics2D.Raycast(screenPos, Vector2.zero, Mathf.Infinity, 256).collider == null)
            return;

        Pet.Instance.Heal((TreatmentItemInfo)Item);
    }
    #endregion

    #region Drag'n'Drop décors
    private void BeginDragDecoration()
    {
        BackgroundManager.Instance.OnDecorationDrag(Item as DecorationItemInfo);
    }

    private void EndDragDecoration(PointerEventData eventData)
    {
        // The drop notice goes out before any check, so BackgroundManager ends its drag state even
        // when nothing gets equipped.
        BackgroundManager.Instance.OnDecorationDrop();

        DecorationItemInfo info = Item as DecorationItemInfo;
        if (info == null)
            return;

        // This decoration type needs no hit test: dropping it anywhere equips it.
        if (info.DecorationType == DecorationType.POO)
        {
            AudioManager.Play("event:/GUI/GUI_Poo");
            BackgroundManager.Instance.EquipPoo(info);
        }
        else
        {
            // BACKGROUND decorations and all others hit-test different layer masks.
            int mask = info.DecorationType == DecorationType.BACKGROUND ? 8192 : 4096;

            Vector3 screenPos = Camera.main.ScreenToWorldPoint(eventData.position);
            RaycastHit2D hit = Physics2D.Raycast(screenPos, Vector2.zero, Mathf.Infinity, mask);
            if (hit.collider == null)
                return;

            AudioManager.Play("event:/GUI/GUI_Furniture");
            Decoration decoration = hit.collider.GetComponent<Decoration>();
            // The slot comes from the Decoration component on the hit collider, not from the item;
            // an unlisted slot type throws.
            switch (decoration.DecorationPositionType)
            {
                case DecorationPositionType.BottomLeft:
                    BackgroundManager.Instance.EquipBottomLeftDecoration(info);
                    break;

                case DecorationPositionType.BottomRight:
                    BackgroundManager.Instance.EquipBottomRightDecoration(info);
                    break;

                case DecorationPositionType.TopLeft:
                    BackgroundManager.Instance.EquipTopLeftDecoration(info);
                    break;

                case DecorationPositionType.TopRight:
                    BackgroundManager.Instance.EquipTopRightDecoration(info);
                    break;

                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        // Reached only after something was equipped; a miss or a non-decoration item returns
        // before saving.
        SaveManager.Instance.SavePet();
    }
    #endregion

    #region Drag'n'Drop fonds
    private void BeginDragBackground()
    {
        BackgroundManager.Instance.OnBackgroundDrag(Item as BackgroundItemInfo);
    }

    private void EndDragBackground(PointerEventData eventData)
    {
        BackgroundManager.Instance.OnBackgroundDrop();

        BackgroundItemInfo info = Item as BackgroundItemInfo;
        // No hit test here: releasing anywhere changes the background, records the achievement
        // event and saves.
        BackgroundManager.Instance.ChangeBackground(info);
        AchievementManager.Instance.SetAchievementValue(AchievementEvent.ChangeBackground, 1);
        SaveManager.Instance.SavePet();
    }
    #endregion

    #region Drag'n'Drop costumes
    private void BeginDragSkin()
    {
    }

    private void EndDragSkin(PointerEventData eventData)
    {
        SkinItemInfo info = Item as SkinItemInfo;
        if (info == null)
            return;

        Vector3 screenPos = Camera.main.ScreenToWorldPoint(eventData.position);
        // Same drop test as food and treatment.
        RaycastHit2D hit = Physics2D.Raycast(screenPos, Vector2.zero, Mathf.Infinity, 256);
        if (hit.collider == null)
            return;

        Pet pet = Pet.Instance;
        // Dropping a skin the pet already wears does nothing.
        if (pet.PetAnimationHandler.IsSkinEquiped(info))
            return;

        PetDataController dataController = GameHandler.Instance.PetDataController;
        // A sleeping pet does not get the skin; CheckPetStateForAction runs instead and nothing is
        // saved.
        if (!dataController.IsSleeping())
        {
            pet.EquipSkin(info);

            // Each of these skin types enables its own delete pin.
            if (info.SkinType == SkinType.HEAD)
                Pet.Instance.InGameUiController.EnableHeadDeletePin();

            if (info.SkinType == SkinType.FACE)
                Pet.Instance.InGameUiController.EnableFaceDeletePin();

            if (info.SkinType == SkinType.ACCESSORY)
                Pet.Instance.InGameUiController.EnableAccessoryDeletePin();

            PetDesireManager.Instance.CheckDesire(dataController, PetDesireManager.DesireType.Skins, info.ItemId);
            SaveManager.Instance.SavePet();
        }
        else
        {
            pet.CheckPetStateForAction();
        }
    }
    #endregion


    #region Compare item to sort
    public int CompareTo(MenuListItem other)
    {
        if (ReferenceEquals(this, other))
            return 0;

        // A null other makes this tile compare greater, so null sorts first.
        if (ReferenceEquals(null, other))
            return 1;

        int thisQty = Int32.Parse(TxtQty.text);
        int otherQty = Int32.Parse(other.TxtQty.text);

        // Empty tiles sort last: Comparer<bool> puts false before true, so this qty 3 against
        // other qty 0 gives Compare(false, true) = -1 and this comes first.
        int resultA = Comparer<bool>.Default.Compare(thisQty == 0, otherQty == 0);
        if (resultA != 0)
            return resultA;
        
        // Within the same group, two decorations are ordered by DecorationComparison first; other
        // pairs, or a tie there, fall through to the ItemInfo comparer.
        int resultB = Item.ItemType == ItemType.Decoration && other.Item.ItemType == ItemType.Decoration ? Item.DecorationComparison(other.Item) : 0;
        if (resultB != 0)
            return resultB;
        
        int resultC = Comparer<ItemInfo>.Default.Compare(Item, other.Item);
        return resultC;
    }
    #endregion
}
