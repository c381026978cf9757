/*
 * Drives a five-tab customization shop. Each tab button's Open method marks its own tab selected,
 * clears the other four and refills the shared ShopArticleList with that category's items. Hat,
 * mask and accessory read ItemManager's SkinItemsInfosByType by skin type, while decoration and
 * background read ItemsInfosByType by item type. A selected tab has a non-interactable Button plus
 * the SelectionButton highlight. OnDisable clears every tab, so the menu comes back with none
 * chosen.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class ShopMenuCusto : MonoBehaviour
{
    public Button BtnHat;
    public Button BtnMask;
    public Button BtnAccessory;
    public Button BtnDeco;
    public Button BtnBg;

    public ShopArticleList List;

    private SelectionButton _selectionHat;
    private SelectionButton _selectionMask;
    private SelectionButton _selectionAccessory;
    private SelectionButton _selectionDeco;
    private SelectionButton _selectionBg;

    /// <summary>
    /// Listeners are added once in Awake rather than on enable, so disabling and re-enabling the
    /// menu does not add duplicate handlers.
    /// </summary>
    private void Awake()
    {
        BtnHat.onClick.AddListener(OpenHat);
        BtnMask.onClick.AddListener(OpenMask);
        BtnAccessory.onClick.AddListener(OpenAccessory);
        BtnDeco.onClick.AddListener(OpenDeco);
        BtnBg.onClick.AddListener(OpenBg);
    }

    private void OnDisable()
    {
        SelectHat(false);
        SelectMask(false);
        SelectAccessory(false);
        SelectDeco(false);
        SelectBg(false);
    }

    /// <summary>
    /// Every Open method sets all five tabs, not just the new one, so switching from any tab leaves
    /// exactly one selected.
    /// </summary>
    public void OpenHat()
    {
        SelectHat(true);
        SelectMask(false);
        SelectAccessory(false);
        SelectDeco(false);
        SelectBg(false);
        var itemsInfo = ItemManager.Instance.SkinItemsInfosByType[SkinType.HEAD];
        // Cast converts each skin entry to ItemInfo and ToList builds the List<ItemInfo> that
        // List.Open takes; Cast throws if an entry is not an ItemInfo.
        List.Open((itemsInfo.Cast<ItemInfo>()).ToList());
    }

    public void OpenMask()
    {
        SelectHat(false);
        SelectMask(true);
        SelectAccessory(false);
        SelectDeco(false);
        SelectBg(false);
        var itemsInfo = ItemManager.Instance.SkinItemsInfosByType[SkinType.FACE];
        List.Open((itemsInfo.Cast<ItemInfo>()).ToList());
    }

    public void OpenAccessory()
    {
        SelectHat(false);
        SelectMask(false);
        SelectAccessory(true);
        SelectDeco(false);
        SelectBg(false);
        var itemsInfo = ItemManager.Instance.SkinItemsInfosByType[SkinType.ACCESSORY];
        List.Open((itemsInfo.Cast<ItemInfo>()).ToList());
    }

    public void OpenDeco()
    {
        SelectHat(false);
        SelectMask(false);
        SelectAccessory(false);
        SelectDeco(true);
        SelectBg(false);
        // Decoration and background lists are already List<ItemInfo> and are passed to List.Open
        // as they are.
        List<ItemInfo> itemsInfo = ItemManager.Instance.ItemsInfosByType[ItemType.Decoration];
        List.Open(itemsInfo);
    }

    public void OpenBg()
    {
        SelectHat(false);
        SelectMask(false);
        SelectAccessory(false);
        SelectDeco(false);
        SelectBg(true);
        List<ItemInfo> itemsInfo = ItemManager.Instance.ItemsInfosByType[ItemType.Background];
        List.Open(itemsInfo);
    }

    /// <summary>
    /// GetComponent runs only on first use and its result is cached, so this works even when
    /// OnDisable calls it before any tab was opened; making the selected tab non-interactable stops
    /// it being clicked again.
    /// </summary>
    private void SelectHat(bool selected)
    {
        if (_selectionHat == null)
        {
            _selectionHat = BtnHat.GetComponent<SelectionButton>();
        }

        BtnHat.interactable = !selected;
        _selectionHat.SetSelected(   selected);
    }

    private void SelectMask(bool selected)
    {
        if (_selectionMask == null)
        {
            _selectionMask = BtnMask.GetComponent<SelectionButton>();
        }
        BtnMask.interactable = !selected;
        _selectionMask.SetSelected(selected);
    }

    private void SelectAccessory(bool selected)
    {
        if (_selectionAccessory == null)
        {
            _selectionAccessory = BtnAccessory.GetComponent<SelectionButton>();
        }

        BtnAccessory.interactable = !selected;
        _selectionAccessory.SetSelected(selected);
    }

    private void SelectDeco(bool selected)
    {
        if (_selectionDeco == null)
        {
            _selectionDeco = BtnDeco.GetComponent<SelectionButton>();
        }

        BtnDeco.interactable = !selected;
        _selectionDeco.SetSelected(selected);
    }

    /// <summary>
    /// Same pattern as SelectHat, for the background tab.
    /// </summary>
    protected void SelectBg(bool selected)
    {
        if (_selectionBg == null)
        {
            _selectionBg = BtnBg.GetComponent<SelectionButton>();
        }

        BtnBg.interactable = !selected;
        _selectionBg.SetSelected(selected);
    }
}
