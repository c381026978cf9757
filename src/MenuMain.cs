/*
 * Bottom menu bar that holds six sub-menus and switches between them with a slide on its own
 * RectTransform. Each animated switch hides the MenuList, slides the bar down by its height over
 * 0.2 s, and toggles the sub-menus so only the target stays active. It then slides the bar back to
 * its starting y. JumpTo routes an item to the pet or customisation menu by its type. The camera,
 * micro and customisation switches also register what the back action does next.
 */
using System;
using DG.Tweening;
using UnityEngine;

[RequireComponent(typeof(RectTransform))]
public class MenuMain : MonoBehaviour
{
    public MenuPet MenuPet;
    public MenuSocial MenuSocial;
    public MenuMisc MenuMisc;
    public MenuCusto MenuCusto;
    public MenuCamera MenuCamera;
    public MenuMicro MenuMicro;
    public MenuList MenuList;

    /// <summary>
    /// Target of every switch sequence; DOTween.IsTweening on it acts as the lock that keeps two
    /// switches from overlapping.
    /// </summary>
    private RectTransform _rect;

    private void Awake()
    {
        _rect = GetComponent<RectTransform>();

        // Each manager is refreshed once, when this menu awakes; nothing else in this class
        // refreshes them.
        NewsManager.Instance.Refresh();
        FriendsManager.Instance.Refresh();
        VersusRequestManager.Instance.Refresh();
        GiftRequestManager.Instance.Refresh();
        VersusResultManager.Instance.Refresh();
        IncubatorManager.Instance.Refresh();
    }

    public void JumpTo<T>(T item) where T : ItemInfo
    {
        // Food and treatment go to the pet menu; skins, decorations and backgrounds go to the
        // customisation menu; every other type, None and both pack types included, throws.
        switch (item.ItemType)
        {
            case ItemType.None:
                throw new ArgumentOutOfRangeException();

            case ItemType.Food:
            case ItemType.Treatment:
                SwitchToPet(item);
                break;

            case ItemType.Skin:
            case ItemType.Decoration:
            case ItemType.Background:
                SwitchToCusto(item);
                break;

            case ItemType.KamasPack:
                throw new ArgumentOutOfRangeException();

            case ItemType.GemsPack:
                throw new ArgumentOutOfRangeException();

            default:
                throw new ArgumentOutOfRangeException();
        }
    }

    public void CloseAll()
    {
        // Closes the pet and customisation sub-panels only; which top-level menu is active stays
        // unchanged.
        MenuPet.CloseFood();
        MenuPet.CloseTreatment();
        MenuCusto.CloseAccessory();
        MenuCusto.CloseBg();
        MenuCusto.CloseDeco();
        MenuCusto.CloseHat();
        MenuCusto.CloseMask();
    }

    public void SwitchToPet(ItemInfo item=null)
    {
        // If the pet menu is already shown, the item opens at once with no slide; item may be null
        // to just show the menu.
        if (MenuPet.gameObject.activeInHierarchy)
            MenuPet.Open(item);
        else
            TweenPet(item);
    }

    private void TweenPet(ItemInfo item)
    {
        if (MenuPet.gameObject.activeInHierarchy)
            return;
        
        // SetTarget(_rect) below lets this check see a running switch, so a tap during the 0.4 s
        // animation is dropped rather than queued.
        if (DOTween.IsTweening(_rect))
            return;

        // Both end positions are read now, when the sequence is built: y 0 with height 160 slides
        // to -160 and back to 0. The menus are swapped while the bar is out of view.
        DOTween.Sequence().SetTarget(_rect)
            .AppendCallback(() =>
            {
                MenuList.Hide();
            })
            .Append(_rect.DOAnchorPosY(_rect.anchoredPosition.y - _rect.sizeDelta.y, 0.2f, false))
            .AppendCallback(() =>
            {
                MenuPet.gameObject.SetActive(true);
                // Open runs right after activation, so MenuPet gets the item in the same step that
                // shows it.
                MenuPet.Open(item);
            })
            .AppendCallback(() =>
            {
                MenuSocial.gameObject.SetActive(false);
            })
            .AppendCallback(() =>
            {
                MenuMisc.gameObject.SetActive(false);
            })
            .AppendCallback(() =>
            {
                MenuCusto.gameObject.SetActive(false);
                MenuCamera.gameObject.SetActive(false);
                MenuMicro.gameObject.SetActive(false);
            })
            .Append(_rect.DOAnchorPosY(_rect.anchoredPosition.y, 0.2f, false))
            .Play();
    }
    /// <summary>
    /// Ends with MenuSocial as the only active menu; no back action is registered here.
    /// </summary>
    public void SwitchToSocial()
    {
        if (MenuSocial.gameObject.activeInHierarchy)
            return;
        
        if (DOTween.IsTweening(_rect))
            return;

        DOTween.Sequence().SetTarget(_rect)
            .AppendCallback(() =>
            {
                MenuList.Hide();
            })
            .Append(_rect.DOAnchorPosY(_rect.anchoredPosition.y - _rect.sizeDelta.y, 0.2f, false))
            .AppendCallback(() =>
            {
                MenuPet.gameObject.SetActive(false);
            })
            .AppendCallback(() =>
            {
                MenuSocial.gameObject.SetActive(true);
            })
            .AppendCallback(() =>
            {
                MenuMisc.gameObject.SetActive(false);
            })
            .AppendCallback(() =>
            {
                MenuCusto.gameObject.SetActive(false);
            })
            .AppendCallback(() =>
            {
                MenuCamera.gameObject.SetActive(false);
            })
            .AppendCallback(() =>
            {
                MenuMicro.gameObject.SetActive(false);
            })
            .Append(_rect.DOAnchorPosY(_rect.anchoredPosition.y, 0.2f, false))
            .Play();
    }
    /// <summary>
    /// Same slide and swap as the other switches, ending with MenuMisc as the only active menu.
    /// </summary>
    public void SwitchToMisc()
    {
        if (MenuMisc.gameObject.activeInHierarchy)
            return;
        
        if (DOTween.IsTweening(_rect))
            return;

        DOTween.Sequence().SetTarget(_rect)
            .AppendCallback(() =>
            {
                MenuList.Hide();
            })
            .Append(_rect.DOAnchorPosY(_rect.anchoredPosition.y - _rect.sizeDelta.y, 0.2f, false))
            .AppendCallback(() =>
            {
                MenuPet.gameObject.SetActive(false);
            })
            .AppendCallback(() =>
            {
                MenuSocial.gameObject.SetActive(false);
            })
            .AppendCallback(() =>
            {
                MenuCamera.gameObject.SetActive(false);
            })
            .AppendCallback(() =>
            {
                MenuCusto.gameObject.SetActive(false);
            })
            .AppendCallback(() =>
            {
                MenuMicro.gameObject.SetActive(false);
            })
            .AppendCallback(() =>
            {
                MenuMisc.gameObject.SetActive(true);
            })
            .Append(_rect.DOAnchorPosY(_rect.anchoredPosition.y, 0.2f, false))
            .Play();
    }
    /// <summary>
    /// Mirrors SwitchToPet: an already active customisation menu opens the item directly, otherwise
    /// the animated switch runs.
    /// </summary>
    public void SwitchToCusto(ItemInfo item=null)
    {
        if (MenuCusto.gameObject.activeInHierarchy)
            MenuCusto.Open(item);
        else
            TweenCusto(item);
    }
    public void SwitchToCamera()
    {
        if (MenuCamera.gameObject.activeInHierarchy)
            return;
        
        if (DOTween.IsTweening(_rect))
            return;

        DOTween.Sequence().SetTarget(_rect)
            .AppendCallback(() =>
            {
                MenuList.Hide();
            })
            .Append(_rect.DOAnchorPosY(_rect.anchoredPosition.y - _rect.sizeDelta.y, 0.2f, false))
            .AppendCallback(() =>
            {
                MenuPet.gameObject.SetActive(false);
            })
            .AppendCallback(() =>
            {
                MenuSocial.gameObject.SetActive(false);
            })
            .AppendCallback(() =>
            {
                MenuMisc.gameObject.SetActive(false);
            })
            .AppendCallback(() =>
            {
                MenuCusto.gameObject.SetActive(false);
            })
            .AppendCallback(() =>
            {
                MenuMicro.gameObject.SetActive(false);
            })
            .AppendCallback(() =>
            {
                MenuCamera.gameObject.SetActive(true);
            })
            .AppendCallback(() =>
            {
                // While the camera menu is shown, back returns to the social menu.
                GlobalInputManager.Instance.OnBack(SwitchToSocial);
            })
            .Append(_rect.DOAnchorPosY(_rect.anchoredPosition.y, 0.2f, false))
            .Play();
    }
    public void SwitchToMicro()
    {
        if (MenuMicro.gameObject.activeInHierarchy)
            return;
        
        if (DOTween.IsTweening(_rect))
            return;

        DOTween.Sequence().SetTarget(_rect)
            .AppendCallback(() =>
            {
                MenuList.Hide();
            })
            .Append(_rect.DOAnchorPosY(_rect.anchoredPosition.y - _rect.sizeDelta.y, 0.2f, false))
            .AppendCallback(() =>
            {
                MenuPet.gameObject.SetActive(false);
            })
            .AppendCallback(() =>
            {
                MenuSocial.gameObject.SetActive(false);
            })
            .AppendCallback(() =>
            {
                MenuMisc.gameObject.SetActive(false);
            })
            .AppendCallback(() =>
            {
                MenuCusto.gameObject.SetActive(false);
            })
            .AppendCallback(() =>
            {
                MenuMicro.gameObject.SetActive(true);
            })
            .AppendCallback(() =>
            {
                MenuCamera.gameObject.SetActive(false);
            })
            .AppendCallback(() =>
            {
                // While the micro menu is shown, back returns to the social menu as well.
                GlobalInputManager.Instance.OnBack(SwitchToSocial);
            })
            .Append(_rect.DOAnchorPosY(_rect.anchoredPosition.y, 0.2f, false))
            .Play();
    }
    private void TweenCusto(ItemInfo item=null)
    {
        if (MenuCusto.gameObject.activeInHierarchy)
            return;
        
        // Same lock as the other switches, so a second request during a slide is dropped.
        if (DOTween.IsTweening(_rect))
            return;

        DOTween.Sequence().SetTarget(_rect)
            .AppendCallback(() =>
            {
                MenuList.Hide();
            })
            .Append(_rect.DOAnchorPosY(_rect.anchoredPosition.y - _rect.sizeDelta.y, 0.2f, false))
            .AppendCallback(() =>
            {
                MenuPet.gameObject.SetActive(false);
            })
            .AppendCallback(() =>
            {
                MenuSocial.gameObject.SetActive(false);
            })
            .AppendCallback(() =>
            {
                MenuMisc.gameObject.SetActive(false);
                MenuCamera.gameObject.SetActive(false);
                MenuMicro.gameObject.SetActive(false);
            })
            .AppendCallback(() =>
            {
                MenuCusto.gameObject.SetActive(true);
                // The item is passed on only once the menu is active, as on the pet path.
                MenuCusto.Open(item);
            })
            .AppendCallback(() =>
            {
                // Back from customisation returns to the pet menu with no item selected.
                GlobalInputManager.Instance.OnBack(() => { SwitchToPet(); });
            })
            .Append(_rect.DOAnchorPosY(_rect.anchoredPosition.y, 0.2f, false))
            .Play();
    }
}
