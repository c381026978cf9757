/*
 * Shows one shop article tile. InitWith copies the store product's localized price into both price
 * texts, wires the buy button, and rebuilds the icon strip from the article's DofusPetsItem
 * actions. Awake hooks the sibling SelectionButton, so selecting the tile whitens the border and
 * shows the buy button, and deselecting restores the dark border and hides it.
 */
using System;
using System.Linq;
using Pelnerix.Purchasing;
using Com.Pelnerix.Haapi.Swagger.Model;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;

public class ShopGondolaArticle : MonoBehaviour
{
    public Image ImageBorder;
    public Image ImageBg;
    public RectTransform ImgItemContainer;
    public Text TxtPrice;
    public PelnerixIapButton BtnBuy;
    public Text TxtBuyPrice;

    /// <summary>
    /// Border colour that is restored on deselection.
    /// </summary>
    readonly Color _baseColor = new Color32(0x3b, 0x1a, 0x13, 0xff);
    readonly Color _bgColor = new Color32(0x7a, 0xa3, 0x0, 0xff);

    void Awake()
    {
        // Needs a SelectionButton on the same GameObject.
        var selectableButton = GetComponent<SelectionButton>();
        selectableButton.OnSelect += () =>
        {
            ImageBorder.color = Color.white;
            BtnBuy.gameObject.SetActive(true);
        };
        selectableButton.OnDeSelect += () =>
        {
            ImageBorder.color = _baseColor;
            BtnBuy.gameObject.SetActive(false);
        };
    }

    public void InitWith(ShopArticle article, Product product)
    {
        ImageBg.color = _bgColor;
        BtnBuy.Article = article;
        BtnBuy.ProductId = product.definition.id;
        TxtPrice.text = product.metadata.localizedPriceString;
        TxtBuyPrice.text = product.metadata.localizedPriceString;

        // Clears icons from an earlier InitWith so they don't pile up.
        foreach (Transform child in ImgItemContainer) GameObject.Destroy(child.gameObject);
        
        article.References.ForEach(r => r.ReferenceGameaction.Definition.Actions.Where(a => a.Type == "DofusPetsItem").ToList().ForEach(a =>
        {
            // A missing ItemId becomes 0, and ids not found in ItemsInfos get no icon.
            var itemId = (int) a.ItemId.GetValueOrDefault();
            if (!ItemManager.Instance.ItemsInfos.ContainsKey(itemId)) return;
            
            var item = ItemManager.Instance.ItemsInfos[itemId];
            var itemGo = new GameObject($"item_{itemId}");
            var itemImg = itemGo.AddComponent<Image>();
            // Position and scale are reset after parenting so each icon starts at the container
            // origin at unit scale.
            itemImg.rectTransform.parent = ImgItemContainer;
            itemImg.rectTransform.localPosition = Vector3.zero;
            itemImg.rectTransform.localScale = Vector3.one;
            
            itemImg.sprite = item.Icon;
            itemImg.preserveAspect = true;
        }));
    }
}
