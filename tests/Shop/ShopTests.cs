/*
 * Drives the shop through the UI objects that ShopScene builds. Each test fills a catalogue, opens
 * an article list or pack panel, taps an article to get its highlight card and clicks its buy
 * button, then checks currencies, inventory events, message boxes and the account read back
 * through LocalSaveManager. Tests that call the account API create a ShopServer with `using`, so
 * API_HOST, the API key and the online state are put back when the test ends. OpenStore runs after
 * Catalogue so the store starts with the catalogue's products. The relaunch tests cover the
 * gem-paid continue prompt and the cases where it is refused.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Pelnerix.Purchasing;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;
using StoreManager = Pelnerix.Purchasing.PelnerixIapButton.PelnerixIapButtonStoreManager;

public class ShopTests : ShopScene
{
    [Fact]
    public void BuyingWithKamasOrGemsPaysAddsTheItemRaisesItsEventAndSaves()
    {
        // Food costs 10 gold and the cure 3 gems, so buying one of each from 25 gold and 4 gems
        // leaves 15 and 1.
        var food = Item<FoodItemInfo>(201, ItemType.Food, soft: 10, max: 99);
        var cure = Item<TreatmentItemInfo>(301, ItemType.Treatment, hard: 3, max: 99);
        Catalogue(food, cure);
        User.Instance.Gold = 25;
        User.Instance.Gems = 4;
        // Each OnQuantityChanged call records (item id, new quantity), so the assertion also
        // checks that food was bought before the cure.
        var events = new List<(int, int)>();
        Action<Item> changed = i => events.Add((i.ItemId, i.Quantity));
        Inventory.Instance.OnQuantityChanged += changed;
        // The finally removes the handler from the shared Inventory.Instance even if a tap throws,
        // so it cannot record events in later tests.
        try
        {
            var list = ArticleList(ItemArticleType, typeof(ShopArticleSelected));
            list.Open(new List<ItemInfo> { food, cure });

            Click(Highlight(list, food).BuyButton);
            Click(Highlight(list, cure).BuyButton);
        }
        finally
        {
            Inventory.Instance.OnQuantityChanged -= changed;
        }

        Assert.Equal((15, 1), (User.Instance.Gold, User.Instance.Gems));
        Assert.Equal(new[] { (201, 1), (301, 1) }, events);
        // Reading the save back shows the purchase was written to disk and not only held in
        // memory; items are sorted by id because their saved order is not asserted.
        var saved = LocalSaveManager.LoadAccount();
        Assert.Equal((15, 1), (saved.Gold, saved.Gems));
        Assert.Equal(new[] { (201, 1), (301, 1) }, saved.Items.Select(i => (i.Id, i.Quantity)).OrderBy(i => i.Id));
    }

    [Fact]
    public void AnArticleTooDearOrAtItsMaximumIsRefused()
    {
        // A maximum of 1 means the first food bought reaches the limit; the cure costs 5 gems
        // against the 2 held, so it must be refused.
        var food = Item<FoodItemInfo>(201, ItemType.Food, soft: 10, max: 1);
        var cure = Item<TreatmentItemInfo>(302, ItemType.Treatment, hard: 5, max: 99);
        Catalogue(food, cure);
        User.Instance.Gold = 100;
        User.Instance.Gems = 2;
        var list = ArticleList(ItemArticleType, typeof(ShopArticleSelected));
        list.Open(new List<ItemInfo> { food, cure });

        Click(Highlight(list, cure).BuyButton);
        Assert.Contains(Translated("NotEnoughMoneyWarning"), MessageBoxTexts());
        Assert.Equal(2, User.Instance.Gems);
        Assert.False(Inventory.Instance.HasItem(302));

        // The last one allowed is bought; its card then goes, and tapping the article again shows none.
        var card = Highlight(list, food);
        Click(card.BuyButton);
        FrameDriver.Step();
        // Unity's overloaded == is true for a destroyed object, which is how the removed card is
        // detected; Assert.Null checks only the plain reference.
        Assert.True(card == null);
        // Highlight waits 30 frames and returns null because no card comes for an article at its
        // maximum.
        Assert.Null(Highlight(list, food));
        Assert.Equal((90, 1), (User.Instance.Gold, Inventory.Instance.GetItemQuantity(201)));
    }

    [Fact]
    public void PackShopListsTheServersPacksAndTheShortestTimeLeft()
    {
        // Disposing at the end of the test restores API_HOST, clears the API key and sets the
        // connection back to offline.
        using var server = new ShopServer();
        var reward = Item<FoodItemInfo>(201, ItemType.Food, soft: 10);
        Catalogue(reward);
        OpenStore();
        var now = DateTime.Now;
        // The starter pack runs from the account's creation: 3 hours left.
        User.Instance.CreationDate = now.AddSeconds(-ShopArticlePack.StarterDuration).AddHours(3);
        server.Article(1, StoreManager.MasterPackKey, "Master", now.AddHours(2), 201);
        server.Article(2, StoreManager.StarterPackKey, "Starter", null, 201);
        server.Article(3, StoreManager.NowelPackKey, "Winter", null, 201);
        server.Article(4, StoreManager.VacancesPackKey, "Holidays", now.AddMinutes(30), 201);
        server.Article(5, StoreManager.EcaflipPackKey, "Ended", now.AddHours(-1), 201);

        var packs = Make<ShopPackManager>();
        packs.FetchShopArticles();
        // The fetch is answered from the server's threads, so the test polls until all five
        // articles have arrived.
        Assert.True(WaitFor(() => packs.ShopArticles.Count == 5));
        // The 1700–1800 s range fits Holidays' 30 minutes less the time spent fetching; Ended, an
        // hour past, does not give the result.
        Assert.InRange(packs.GetShortestPackRemainingDuration(), 1700, 1800);

        var shop = Inactive("Shop");
        shop.AddComponent<ShopGondolaManager>();
        var panel = Wire(Child(shop, "PanelPacks", typeof(SelectionButtonGroup)).AddComponent<ShopArticlePackPanel>());
        panel.Header = Wire(Child(shop, "PackHeader").AddComponent<ShopArticlePackHeader>());
        panel.PackPrefab = Wire(Prefab("Pack", typeof(Image), typeof(Button), typeof(SelectionButton)).AddComponent<ShopArticlePack>());
        panel.PackPrefab.BuyButton = Child(panel.PackPrefab.gameObject, "Buy", typeof(Image), typeof(Button)).AddComponent<PelnerixIapButton>();
        panel.Gondola01 = Gondola(panel.gameObject);
        panel.Gondola02 = Gondola(panel.gameObject);
        panel.Gondola03 = Gondola(panel.gameObject);
        shop.SetActive(true);
        // The loading canvas goes with the first answer for the day's featured offers (none here).
        Assert.True(WaitFor(() => GameObject.Find("LoadingCanvas(Clone)") == null));

        // Ordering by sibling index makes the assertion check the order shown on screen.
        var listed = panel.ListPack.GetComponentsInChildren<ShopArticlePack>().OrderBy(p => p.transform.GetSiblingIndex()).ToList();
        Assert.Equal(new[] { "Starter", "Ended", "Holidays", "Master", "Winter" }, listed.Select(p => p.ShopArticle.Name));
        // Tapping the third pack selects it: the header takes its name and only that pack shows
        // its buy button, while Master's stays hidden.
        Click(listed[2].GetComponent<Button>());
        Assert.Equal("Holidays", panel.Header.Title.text);
        Assert.True(listed[2].BuyButton.gameObject.activeSelf);
        Assert.False(listed[3].BuyButton.gameObject.activeSelf);
    }

    [Fact]
    public void GemsBoughtWithMoneyComeOnlyOnceTheStoreHasBeenPaid()
    {
        using var server = new ShopServer();
        // The store key links this item to server article 7, whose purchase gives one of item
        // 2100.
        var gems = Item<GemsPackItemInfo>(2100, ItemType.GemsPack);
        gems.GemsQuantity = 500;
        gems.StoreKey = "gempack";
        Catalogue(gems);
        OpenStore();
        server.Article(7, gems.StoreKey, "500 gems", null, gems.ItemId);
        var list = ArticleList(typeof(ShopArticleMoney), typeof(ShopArticleMoneySelected));
        list.Open(new List<ItemInfo> { gems });
        var card = Highlight(list, gems);
        PelnerixIapButton iap = null;
        // The IAP button is added to the card's buy button only after the card exists, so the test
        // waits for it, then steps a frame to let it start.
        Assert.True(WaitFor(() => (iap = card.BuyButton.GetComponent<PelnerixIapButton>()) != null));
        FrameDriver.Step();

        // The store's answer: not paid.
        Click(card.BuyButton);
        Assert.True(WaitFor(() => MessageBoxTexts().Contains(Translated("ActionError"))));
        Assert.Equal(0, User.Instance.Gems);
        Assert.Single(server.Orders(), o => !(bool)o["validated"]);

        // The queued receipt is the JSON of a ReceiptModel; the server then marks the order
        // validated with its payload "receipt-1".
        StandInStore.PayNextPurchase(gems.StoreKey, JsonConvert.SerializeObject(
            new PelnerixIapButton.ReceiptModel { Store = "StandIn", TransactionID = "t-1", Payload = "receipt-1" }));
        Click(card.BuyButton);
        Assert.True(WaitFor(() => MessageBoxTexts().Contains(Translated(iap.OnPurchaseCompleteText))));
        Assert.Single(server.Orders(), o => (bool)o["validated"] && (string)o["receipt"] == "receipt-1");

        // The gems wait as a gift of the account, given once it is opened on the gift screen.
        Assert.Equal(0, User.Instance.Gems);
        var refreshed = false;
        GiftRequestManager.Instance.Refresh(() => refreshed = true);
        Assert.True(WaitFor(() => refreshed));
        var screen = Inactive("GiftTab");
        var gifts = Wire(screen.AddComponent<GiftListPanel>());
        gifts.GiftParent = screen.transform;
        gifts.GiftPrefab = Prefab("Gift").AddComponent<Gift>();
        gifts.RewardList = Wire(Child(screen, "Rewards").AddComponent<GiftRewardList>());
        gifts.RewardList.RewardIconPrefab = Wire(Prefab("RewardIcon").AddComponent<GiftRewardIcon>());
        screen.SetActive(true);
        gifts.Gift.OnPointerClick(null);
        Assert.Equal(500, User.Instance.Gems);
        Assert.Equal(500, LocalSaveManager.LoadAccount().Gems);
    }

    [Fact]
    public void RelaunchPaidWithGemsTakesThemAndGoesOn()
    {
        Make<AdManager>();
        // The cost comes from the pet settings; the later assertion shows it is 5, so 7 gems leave
        // 2.
        var cost = PetSettingsHandler.Instance.PetSettings.MiniGameContinueGemCost;
        User.Instance.Gems = 7;
        string outcome = null;
        var relaunch = RelaunchPrompt();
        // Each callback writes the name of the path the handler took, so one check tells which
        // path ran.
        relaunch.InitWith("Continue?", cost, () => outcome = "gems", () => outcome = "ad", () => outcome = "end");
        relaunch.ScrollIn();
        FrameDriver.Step();

        Assert.True(relaunch.GemButton.GetComponent<Button>().interactable);
        Click(relaunch.GemButton.GetComponent<Button>());
        Assert.True(FrameDriver.RunUntil(() => outcome != null, 60));
        Assert.Equal("gems", outcome);
        Assert.Equal((5, 2), (cost, User.Instance.Gems));
        Assert.Equal(2, LocalSaveManager.LoadAccount().Gems);
        Assert.False(relaunch.gameObject.activeSelf);
    }

    [Fact]
    public void RelaunchIsRefusedWithoutEnoughGemsOrWithoutAnAd()
    {
        Make<AdManager>();
        // A step lets the AdManager start before the prompt asks it for an ad.
        FrameDriver.Step();
        var cost = PetSettingsHandler.Instance.PetSettings.MiniGameContinueGemCost;
        // Enough gems in all, but not without the 5 won in this game.
        User.Instance.Gems = cost + 2;
        string outcome = null;
        var relaunch = RelaunchPrompt();
        // The last argument is the 5 gems won in this game, which do not count: cost + 2 − 5 is
        // below the cost, so paying with gems is refused.
        relaunch.InitWith("Continue?", cost, () => outcome = "gems", () => outcome = "ad", () => outcome = "end", 5);
        relaunch.ScrollIn();
        FrameDriver.Step();

        Assert.False(relaunch.GemButton.GetComponent<Button>().interactable);
        Assert.False(relaunch.AdButton.GetComponent<Button>().interactable);
        // A Button ignores clicks while it is not interactable, so 30 frames later no callback has
        // run.
        Click(relaunch.GemButton.GetComponent<Button>());
        Click(relaunch.AdButton.GetComponent<Button>());
        FrameDriver.Run(30);
        Assert.Null(outcome);

        // Asked for an ad all the same: none comes, and the game ends.
        relaunch.WatchAd();
        Assert.True(FrameDriver.RunUntil(() => outcome != null, 60));
        Assert.Equal("end", outcome);
        Assert.Equal(cost + 2, User.Instance.Gems);
    }

    private static ShopGondolaArticle Gondola(GameObject panel)
    {
        // Each gondola gets its own PelnerixIapButton as its buy button.
        var gondola = Wire(Child(panel, "Gondola", typeof(Image), typeof(Button), typeof(SelectionButton)).AddComponent<ShopGondolaArticle>());
        gondola.BtnBuy = Child(gondola.gameObject, "Buy", typeof(Image), typeof(Button)).AddComponent<PelnerixIapButton>();
        return gondola;
    }

    /// <summary>
    /// The relaunch prefab, its buttons calling the handler as the prefab's events do.
    /// </summary>
    private static RelaunchHandler RelaunchPrompt()
    {
        var root = Inactive("Relaunch");
        var relaunch = Wire(root.AddComponent<RelaunchHandler>());
        // The prompt is left inactive here; the test's InitWith and ScrollIn calls come before any
        // frame runs.
        relaunch.GemButton = Child(root, "Gems", typeof(Image), typeof(Button)).AddComponent<SelectionButton>();
        relaunch.AdButton = Child(root, "Ad", typeof(Image), typeof(Button)).AddComponent<SelectionButton>();
        relaunch.GemButton.GetComponent<Button>().onClick.AddListener(relaunch.PayGems);
        relaunch.AdButton.GetComponent<Button>().onClick.AddListener(relaunch.WatchAd);
        return relaunch;
    }
}
