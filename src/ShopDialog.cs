/*
 * Hosts the shop dialog. A back input destroys it, and the pet's gestures are switched off while
 * it is enabled and restored when it is disabled. JumpTo opens the menu tab for an item's type
 * and, where there is one, its sub-tab, then selects the item in the article list. JumpToTuto
 * opens the article panel with no items and no tab selected.
 */
using System;
using UnityEngine;

public class ShopDialog : MonoBehaviour
{
    public ShopMenuController MenuController;

    private void Awake()
    {
        var global = GlobalInputManager.Instance;
        // The input manager and the gesture singleton are null-checked, so the dialog still works
        // when either is absent from the scene.
        if (global != null)
        {
            global.OnBack(() => Destroy(gameObject));
        }
    }

    private void OnEnable()
    {
        var gesture = PetGestures.Instance;
        if (gesture != null)
        {
            gesture.Activate(false);
        }
    }

    private void OnDisable()
    {
        var gesture = PetGestures.Instance;
        if (gesture != null)
        {
            gesture.Activate(true);
        }
    }


    /// <summary>
    /// The tab must be opened before PanelArticles.Select so that the list shows the right
    /// category. For example, a HEAD skin runs OpenCusto, then OpenHat, then Select. Any item type
    /// or skin type not listed throws ArgumentOutOfRangeException.
    /// </summary>
    public void JumpTo<T>(T item) where T : ItemInfo
    {
        switch (item.ItemType)
        {
            case ItemType.None:
                MenuController.OpenPacks();
                break;
            case ItemType.Food:
                MenuController.OpenFood();
                break;
            case ItemType.Treatment:
                MenuController.OpenTreatment();
                break;
            case ItemType.Skin:
                MenuController.OpenCusto();
                // This requires every Skin-typed item to be a SkinItemInfo; otherwise infoSkin is
                // null and reading SkinType throws.
                var infoSkin = item as SkinItemInfo;
                switch (infoSkin.SkinType)
                {
                    case SkinType.HEAD:
                        MenuController.MenuCusto.OpenHat();
                        break;
                    case SkinType.FACE:
                        MenuController.MenuCusto.OpenMask();
                        break;
                    case SkinType.ACCESSORY:
                        MenuController.MenuCusto.OpenAccessory();
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
                break;
            case ItemType.Decoration:
                MenuController.OpenCusto();
                MenuController.MenuCusto.OpenDeco();
                break;
            case ItemType.Background:
                MenuController.OpenCusto();
                MenuController.MenuCusto.OpenBg();
                break;
            case ItemType.KamasPack:
            case ItemType.GemsPack:
                MenuController.OpenMoney();
                if (item.ItemType == ItemType.KamasPack)
                {
                    MenuController.MenuMoney.OpenKamas();
                }
                else
                {
                    MenuController.MenuMoney.OpenGems();
                }
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }

        // This runs for every type, including packs and money, whose Open methods leave
        // PanelArticles hidden.
        MenuController.PanelArticles.Select(item);
        return;
    }

    public void JumpToTuto()
    {
        MenuController.OpenTreatmentEmpty();
    }
}
