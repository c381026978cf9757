/*
 * Two-tab shop for currency packs, built like the customization menu. Each Open method selects its
 * tab, deselects the other and fills the shared ShopArticleList with packs of one type that pass
 * MustDisplayOnShop. OnDisable clears both tabs.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class ShopMenuMoney : MonoBehaviour {

    public Button BtnKamas;
    public Button BtnGems;

    public ShopArticleList List;

    private SelectionButton _selectionKamas;
    private SelectionButton _selectionGems;

    private void Awake() {
        BtnKamas.onClick.AddListener(OpenKamas);
        BtnGems.onClick.AddListener(OpenGems);
    }

    private void OnDisable() {
        SelectKamas(false);
        SelectGems(false);
    }

    public void OpenKamas() {
        SelectKamas(true);
        SelectGems(false);

        // Only packs whose MustDisplayOnShop returns true are listed, and ToList builds a new list
        // on each open.
        var itemsInfo = ItemManager.Instance.ItemsInfosByType[ItemType.KamasPack]
            .Where(i => i.MustDisplayOnShop()).ToList();
        List.Open(itemsInfo);
    }

    public void OpenGems() {
        SelectKamas(false);
        SelectGems(true);

        var itemsInfo = ItemManager.Instance.ItemsInfosByType[ItemType.GemsPack]
            .Where(i => i.MustDisplayOnShop()).ToList();
        List.Open(itemsInfo);
    }

    /// <summary>
    /// The SelectionButton is fetched once and cached, and a selected tab is made non-interactable.
    /// </summary>
    private void SelectKamas(bool selected) {
        if (_selectionKamas == null) {
            _selectionKamas = BtnKamas.GetComponent<SelectionButton>();
        }
        BtnKamas.interactable = !selected;
        _selectionKamas.SetSelected(selected);
    }

    private void SelectGems(bool selected) {
        if (_selectionGems == null) {
            _selectionGems = BtnGems.GetComponent<SelectionButton>();
        }
        BtnGems.interactable = !selected;
        _selectionGems.SetSelected(selected);
    }
}
