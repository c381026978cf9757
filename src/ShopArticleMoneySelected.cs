/*
 * Shows a selected money article. For real-currency items it fetches the matching remote shop
 * article by store key, and once the reply arrives it turns the buy button into an in-app purchase
 * button.
 */
using System.Linq;
using Pelnerix.Purchasing;
using Com.Pelnerix.Haapi.Swagger.Api;
using Com.Pelnerix.Haapi.Swagger.Model;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ShopArticleMoneySelected : BaseShopArticleSelected
{
    public Image ItemImage;

    public override void Init(ItemInfo info)
    {
        Item = info;
        ItemImage.sprite = Item.Icon;

        if (!Item.IsRealCurrencyPrice())
            return;
        
        GetHaapiArticle();
    }

    private void GetHaapiArticle()
    {
        var call = PelnerixApi.Instance.GetArticleByKey(new System.Collections.Generic.List<string>() { Item.StoreKey });
        call.OnSuccess(InitializeIapButton);
        call.Call();

    }

    private void InitializeIapButton(RShopApi<System.Collections.Generic.List<ShopArticle>> result)
    {
        ShopArticle article = result.Data.FirstOrDefault();
        if (article == null)
            return;

        // Existing click handlers are dropped so the added purchase button component handles the
        // buy; with no article in the reply the button keeps its old behaviour.
        BuyButton.onClick.RemoveAllListeners();

        PelnerixIapButton iapButton = BuyButton.gameObject.AddComponent <PelnerixIapButton>();
        iapButton.Article = article;
        iapButton.ProductId = article.Key;
    }

    private void OnEnable()
    {
        transform.DOPunchScale(Vector3.one * 0.1f, 0.3f, 10);
    }
    protected override void OnExecuteBuy()
    {
        // Real Currency don't have a fake display.
        if (Item.IsRealCurrencyPrice())
            return;

        // Only in-game-priced items reach the base purchase and the buy animation.
        base.OnExecuteBuy();
        FinaliseBuy();
    }

    public void FinaliseBuy()
    {
        
        StartCoroutine(PlayBuyAnim());
        
    }
}
