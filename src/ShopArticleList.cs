/*
 * Fills a scrollable list with one article view per displayable item, keeps one of them selected
 * and can lay a highlight copy of the selected article over it. Open rebuilds the list and selects
 * the first entry. A click or Select(ItemInfo) changes the selection, shows it in the header and
 * starts the Highlight coroutine. The highlight sits outside the scrolled content, so any scroll
 * movement removes it. An inventory change on its item refreshes the header and removes the
 * highlight once no more units can be added.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Pelnerix.OMG.Audio;
using Newtonsoft.Json.Utilities;
using UnityEngine;
using UnityEngine.UI;

public class ShopArticleList : MonoBehaviour
{
    public BaseShopArticle ArticlePrefab;
    public BaseShopArticleSelected ArticleSelectedPrefab;

    public ScrollRect ArticleScroll;
    public RectTransform ArticleList;

    public ShopHeader Header;

    private BaseShopArticle _selectArticle;
    private BaseShopArticleSelected _highlightArticle;

    private void Awake()
    {
        // The highlight is parented to the scroll view, not to the moving content, so it would
        // drift off its article once the list scrolls.
        ArticleScroll.onValueChanged.AddListener((v) => {
        ClearHighlight();
        });
    }

    private void OnEnable()
    {
        Inventory.Instance.OnQuantityChanged += InventoryQtyChanged;
    }

    private void OnDisable()
    {
        Inventory.Instance.OnQuantityChanged -= InventoryQtyChanged;
    }

    private void InventoryQtyChanged(Item item)
    {
        // Only a change to the highlighted item matters; once Destroy has run, the overlay
        // reference compares equal to null and this handler stops reacting.
        if (_highlightArticle == null)
            return;
        
        if (item.ItemId != _highlightArticle.Item.ItemId)
            return;
       
        Header.Display(_selectArticle);
        
        if (Inventory.Instance.CanAddItem(item.ItemId, 1))
            return;
       
        ClearHighlight();
    }

    public void Open(List<ItemInfo> items)
    {
        ClearArticles();

        if (items == null)
            return;
        // Items are ordered by their own CompareTo before filtering, so the first entry selected
        // below, without highlight or scroll, is the lowest-sorting displayable item.
        items.Sort((i1, i2) => i1.CompareTo(i2));

        List<BaseShopArticle> articles = items
            .Where(info => info.MustDisplayOnShop())
            .Select(AddToList).ToList();
        
        if (articles.IsNotEmpty())
            Select(articles.First());
    }

    private BaseShopArticle AddToList(ItemInfo info)
    {
        BaseShopArticle article = Instantiate(ArticlePrefab, ArticleList.transform, false);
        article.transform.localScale = Vector3.one;
        
        article.Init(info);
        article.OnClick = () =>
        {
            Select(article);
            StartCoroutine(Highlight());
        };

        return article;
    }

    public void Select(ItemInfo item)
    {
        // Only the current list children are searched; an item that is not displayed leaves the
        // selection unchanged.
        DofusPetShop.ShopArticle article = ArticleList.GetComponentsInChildren<DofusPetShop.ShopArticle>().FirstOrDefault(a => a.Item.ItemId == item.ItemId);
        if (article == null)
            return;
       
        Select((BaseShopArticle)article);
        StartCoroutine(ScrollTo(item));
        StartCoroutine(Highlight());
        
    }

    private void Select(BaseShopArticle article)
    {
        ClearHighlight();
        ClearSelected();
        AudioManager.Play("event:/GUI/GUI_PanelAdd");

        _selectArticle = article;
        _selectArticle.Select(true);

        Header.Display(_selectArticle);
    }

    public IEnumerator ScrollTo(ItemInfo item)
    {
        // wait for the list to be constructed
        yield return null;
        
        DofusPetShop.ShopArticle[] articles = ArticleList.GetComponentsInChildren<DofusPetShop.ShopArticle>();
        int idx = articles.IndexOf(a => a.Item.ItemId == item.ItemId);
        ScrollRect scroll = ArticleScroll.GetComponent<ScrollRect>();

        // The list is treated as rows of five, and Step gives the normalized distance per row.
        // Example: index 12 is row 2; with a step of 0.25 the position is 1 - 0.5 = 0.5. An
        // unknown item gives index -1 and row -1, a value above 1 that the clamp returns to the
        // top.
        float position = 1.0f - Mathf.Floor(idx / 5.0f) * Step();
        scroll.verticalNormalizedPosition = Mathf.Clamp(position, 0.0f, 1.0f);
      }

    private float Step()
    {
        float contentHeight = ArticleList.rect.height;
        float viewRectHeight = ArticleScroll.GetComponent<RectTransform>().rect.height;

        float articleListHeight = ArticleList.childCount > 0 ?
            ArticleList.GetChild(0).GetComponent<RectTransform>().rect.height : 0.0f;

        // A child height of 200 with content 1200 and viewport 400 gives 200 / 800 = 0.25, the
        // share of the scrollable range one row covers.
        float result = articleListHeight / (contentHeight - viewRectHeight);
        return result;
    }

    private IEnumerator Highlight()
    {
        if (!Inventory.Instance.CanAddItem(_selectArticle.Item.ItemId, 1))
            yield break;
        
        // need to wait a frame to place correctly the article
        yield return null;

        ScrollRect scroll = ArticleScroll.GetComponent<ScrollRect>();

        // Waits until vertical scrolling has settled so the overlay lands on the article's final
        // position.
        yield return new WaitUntil(() => Mathf.Approximately(scroll.velocity.y, 0.0f));
        
        ClearHighlight();
        // Parented to the scroll view rather than ArticleList, so it is not among the children
        // that ClearArticles destroys or that Select and ScrollTo search.
        _highlightArticle = Instantiate(ArticleSelectedPrefab, ArticleScroll.transform, false);
        _highlightArticle.transform.localScale = _highlightArticle.transform.localScale * 0.9f;

        _highlightArticle.transform.position = _selectArticle.transform.position;
        _highlightArticle.Init(_selectArticle.Item);
    }

    private void ClearHighlight()
    {
        if (_highlightArticle != null)
            Destroy(_highlightArticle.gameObject);    
    }

    private void ClearSelected()
    {
        if (_selectArticle != null)
            _selectArticle.Select(false);
    }

    private void ClearArticles()
    {
        foreach (Transform child in ArticleList)
            Destroy(child.gameObject);
    }
}
