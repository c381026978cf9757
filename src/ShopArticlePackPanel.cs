/*
 * Builds the pack shop page each time it is enabled. It lists the store packs, fills three daily
 * gondola slots from remote article requests, and ties every entry to a shared selection group
 * whose selection drives the header. A loading canvas covers the page until the first gondola
 * reply arrives, and a failure before that replaces it with one error box. While the page is
 * enabled, a repeating one-second timer shows the time left until midnight.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using static Pelnerix.Purchasing.PelnerixIapButton;
using Com.Pelnerix.Haapi.Swagger.Api;
using Com.Pelnerix.Haapi.Swagger.Model;
using DG.Tweening;
using Newtonsoft.Json.Utilities;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;

[RequireComponent(typeof(SelectionButtonGroup))]
public class ShopArticlePackPanel : MonoBehaviour
{
    public RectTransform ListPack;
    public ShopArticlePack PackPrefab;

    public ShopArticlePackHeader Header;

    public Text GondolaDayTitle;
    public Text GondolaTimer;
    public ShopGondolaArticle Gondola01;
    public ShopGondolaArticle Gondola02;
    public ShopGondolaArticle Gondola03;

    private SelectionButtonGroup _btnGroup;
    private ShopGondolaManager _gondolaManager;

    private GameObject _waitingCanvas;

    private ShopGondolaManager.GondolaDay _gondolaDay;

    private void Awake()
    {
        _btnGroup = GetComponent<SelectionButtonGroup>();
        _gondolaManager = GetComponentInParent<ShopGondolaManager>();
    }

    private void OnEnable()
    {
        // Old packs and buttons are removed so each enable rebuilds the page from current data.
        foreach (Transform child in ListPack.transform)
            Destroy(child.gameObject);

        _btnGroup.Buttons.Clear();
        _gondolaDay = _gondolaManager.GetDay(DateTime.Now.DayOfWeek);

        string evolution = UiIdentityHandler.GetEvolutionText(_gondolaDay.Evolution);
        string title = TranslationBase.Instance.GetTranslationFor("GONDOLA_DAY_TITLE", evolution);
        GondolaDayTitle.text = title;

        InvokeRepeating(nameof(UpdateTimer), 0.0f, 1.0f);

        InitShop();
    }

    private void OnDisable()
    {
        if (_waitingCanvas != null)
            Destroy(_waitingCanvas);
        _waitingCanvas = null;

        CancelInvoke(nameof(UpdateTimer));
    }

    private void UpdateTimer()
    {
        // Next midnight; at 21:15:30 the label reads 02:44:30.
        DateTime twelveFiftyNine = DateTime.Today + TimeSpan.FromDays(1);
        TimeSpan remaining = twelveFiftyNine - DateTime.Now;
        GondolaTimer.text = $"{remaining.Hours:00}:{remaining.Minutes:00}:{remaining.Seconds:00}";
        GondolaTimer.rectTransform.DOPunchScale(Vector3.one * 0.05f, 0.25f, 10);
    }

    private void InitShop()
    {
        _waitingCanvas = Instantiate(GameHandler.Instance.GenericLoadingCanvas);
        // Without an initialized store no product can be looked up, so the page stops after
        // showing the error box.
        if (!PelnerixIapButtonStoreManager.Instance.IsInitialized())
        {
            LoadingErrorBox();
            return;
        }
        var articles = ShopPackManager.Instance.ShopArticles;
        // Sorted so the starter pack comes first, then packs by soonest end date, then packs
        // without an end date.
        articles.Sort(CompareShopArticleEndDate);
        articles.ForEach(ToUiPack);
        // The day must provide at least three keys.
        GetHaapiGondola(Gondola01, _gondolaDay.Keys[0]);
        GetHaapiGondola(Gondola02, _gondolaDay.Keys[1]);
        GetHaapiGondola(Gondola03, _gondolaDay.Keys[2]);

        // Also called in every gondola reply, so buttons added later join the group.
        _btnGroup.Init();
    }

    /// <summary>
    /// The first argument is named b, so returning 1 places it after the second. Example: for x
    /// ending tomorrow and y next week, a is y, a &lt; b is false, and -1 keeps x first.
    /// </summary>
    private static int CompareShopArticleEndDate(ShopArticle b, ShopArticle a)
    {
        if (a.Key == b.Key)
            return 0;

        if (a.Key == "com.pelnerix.dofuspets.starterpack")
            return 1;
        if (b.Key == "com.pelnerix.dofuspets.starterpack")
            return -1;

        if (a.Enddate == b.Enddate)
            return 0;

        if (b.Enddate == null && a.Enddate != null)
            return 1;
        if (a.Enddate == null && b.Enddate != null)
            return -1;

        return (a.Enddate < b.Enddate) ? 1 : -1;
    }

    private void ToUiPack(ShopArticle article)
    {
        var product = PelnerixIapButtonStoreManager.Instance.GetProduct(article.Key);
        Debug.Log($"Product for {article.Key} : {product}");
        // Packs with no store product, or one not available to purchase, are left out.
        if (product == null || !product.availableToPurchase)
            return;

        ShopArticlePack pack = Instantiate(PackPrefab, ListPack.transform, false);
        pack.transform.localScale = Vector3.one;
        pack.InitWith(article, product);

        var sb = pack.GetComponent<SelectionButton>();
        // Store packs pass their pet sprite to the header; gondola entries pass none, so the
        // header falls back to the item icon.
        sb.OnSelect += () => { Header.InitWith(article, product, ShopPackManager.Instance.PetSprite(article.Key)); };

        _btnGroup.Buttons.Add(sb);

        LayoutRebuilder.ForceRebuildLayoutImmediate(ListPack);
        ListPack.gameObject.SetActive(false);
        ListPack.gameObject.SetActive(true);
    }

    private void GetHaapiGondola(ShopGondolaArticle ui, string key)
    {
        var call = PelnerixApi.Instance.GetArticleByKey(new List<string>() { key });
        call.OnSuccess((RShopApi<List<ShopArticle>> result) =>
        {
            Debug.Log($"Articles for {key} : {result.Data.Count}");
            ShopArticle article = result.Data.FirstOrDefault();
            // Any reply, even an empty one, removes the loading canvas, which also makes a later
            // LoadingErrorBox call do nothing.
            Destroy(_waitingCanvas); _waitingCanvas = null;

            if (article == null)
            {
                Debug.LogWarning($"No Haapi article for {key}");
                return;
            }

            var product = PelnerixIapButtonStoreManager.Instance.GetProduct(article.Key);
            if (product == null || !product.availableToPurchase)
            {
                Debug.LogWarning($"No IAP product for article {key}");
                return;
            }

            ui.ImageBg.color = _gondolaDay.Color;
            ui.InitWith(article, product);

            var sb = ui.GetComponent<SelectionButton>();
            sb.OnSelect += () => { Header.InitWith(article, product); };

            _btnGroup.Buttons.Add(sb);
            _btnGroup.Init();

            ListPack.gameObject.SetActive(false);
            ListPack.gameObject.SetActive(true);
        });
        call.OnError((e) => { LoadingErrorBox();});
        call.Call();
    }

    /// <summary>
    /// Returns early once the canvas is gone, so each load shows at most one error box, and none
    /// after a gondola reply has arrived.
    /// </summary>
    private void LoadingErrorBox()
    {
        // the canvas has been destroyed
        if (_waitingCanvas == null)
            return;
        
        if (_waitingCanvas != null)
        {
            Destroy(_waitingCanvas);
        }
        _waitingCanvas = null;

        UiMessageBoxController messageBox = MessageBox2.Instance.Create(MessageBox2.BoxType.Default);
        messageBox.Message.text = TranslationBase.Instance.GetTranslationFor("LoadingError");
        messageBox.SetDefaultButton(UiMessageBoxController.Color.Red, TranslationBase.Instance.GetTranslationFor("OK"));
        messageBox.ScrollIn();

    }
}
