using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class GiftTests : GardenScene
{
    /// <summary>
    /// A gift the account server holds for the player (as an order or a gift code leaves it).
    /// </summary>
    private static void GiftOnServer(EvoServer server, params (int item, int quantity)[] items)
    {
        lock (server.Shop.Stub.State)
            server.Shop.Stub.State.AvailableActions.Add(new JObject
            {
                ["id"] = server.Shop.Stub.State.NextId(), ["account"] = server.Shop.AccountId, ["gameId"] = PelnerixApi.DofusPetsGameId,
                ["definition"] = new JObject
                {
                    ["actions"] = new JArray(items.Select(i => new JObject { ["itemId"] = i.item, ["quantity"] = i.quantity }))
                }
            });
    }

    /// <summary>
    /// The gift screen: one tab whose panel shows the gift box and its rewards.
    /// </summary>
    private static GiftListPanel OpenGifts()
    {
        var root = Inactive("Gifts");
        var gifts = root.AddComponent<GiftRoot>();
        var tab = Child(root, "Tab", typeof(Image), typeof(Button)).AddComponent<GiftPanelControler>();
        tab.PanelToActivate = Child(root, "Panel");
        tab.PanelToActivate.SetActive(false);
        var panel = Wire(tab.PanelToActivate.AddComponent<GiftListPanel>());
        panel.GiftPrefab = Prefab("Gift").AddComponent<Gift>();
        panel.RewardList = Wire(Child(panel.gameObject, "Rewards").AddComponent<GiftRewardList>());
        panel.RewardList.RewardIconPrefab = Wire(Prefab("RewardIcon").AddComponent<GiftRewardIcon>());
        gifts.Panels = new List<GiftPanelControler> { tab };
        root.SetActive(true);
        return panel;
    }

    [Fact]
    public void AGiftShowsItsRewardsOpensOnceAndTheLastOneOpensWhenTheScreenCloses()
    {
        using var server = new EvoServer();
        var state = server.Shop.Stub.State;
        lock (state)
            state.Accounts[server.Player].Pelnerix = server.Shop.AccountId;
        GiftOnServer(server, (Cheap, 2), (Gem, 3));
        GiftOnServer(server, (Middle, 1));
        var done = false;
        GiftRequestManager.Instance.Refresh(() => done = true);
        Assert.True(WaitFor(() => done));
        Assert.Equal(2, GiftRequestManager.Instance.GameActions().Count);

        var panel = OpenGifts();
        var first = panel.Gift;
        // One icon per item, with its count; the gem pack wears the money ribbon.
        var icons = panel.RewardList.ListParent.GetComponentsInChildren<GiftRewardIcon>();
        Assert.Equal(new[] { "2", "3" }, icons.Select(i => i.QuantityLabel.text));
        Assert.Equal(new[] { false, true }, icons.Select(i => i.Ribbon.activeSelf));
        Assert.False(panel.EmptyRoot.activeSelf);

        first.OnPointerClick(null);
        first.OnPointerClick(null);
        FrameDriver.Step();
        Assert.Equal(2, Inventory.Instance.GetItemQuantity(Cheap));
        Assert.Equal(3, User.Instance.Gems);
        Assert.True(first == null);
        Assert.Equal(new[] { Middle }, panel.Gift.ItemsID);
        Assert.Single(GiftRequestManager.Instance.GameActions());

        // Back closes the screen: the gift still shown opens by itself.
        GlobalInputManager.Instance.PlayBack();
        FrameDriver.Step();
        Assert.True(panel == null);
        Assert.Equal(1, Inventory.Instance.GetItemQuantity(Middle));
        Assert.Equal(2, Inventory.Instance.GetItemQuantity(Cheap));
        Assert.Empty(GiftRequestManager.Instance.GameActions());

        // Both were consumed on the server: a refresh lists none again.
        Assert.True(WaitFor(() => { lock (state) return state.AvailableActions.Count == 0; }));
        done = false;
        GiftRequestManager.Instance.Refresh(() => done = true);
        Assert.True(WaitFor(() => done));
        Assert.Empty(GiftRequestManager.Instance.GameActions());
    }

    /// <summary>
    /// The daily gift panel prefab for the pet's streak: the arrow with its seven reward slots,
    /// the collect button, and the gift box prefab it drops (with the money panel it flies to).
    /// </summary>
    private static GameObject DailyGift()
    {
        var root = Prefab("DailyGift");
        var daily = Wire(root.AddComponent<DailyGiftRoot>());
        daily.VisualParent = Child(root, "Visual").transform;
        daily.DaySteps = new List<float> { 0.1f, 0.3f, 0.5f, 0.7f, 1f };
        daily.speedByProgressionPercent = new AnimationCurve(new Keyframe(0, 1), new Keyframe(1, 1));
        daily.buttonAnimator = daily.CollectButton.AddComponent<Animator>();
        Child(daily.CollectButton, "Button", typeof(Image), typeof(Button));
        daily.Arrow = Wire(Child(root, "Arrow").AddComponent<DailyGiftArrow>());
        daily.Arrow.Locks = new List<DailyGiftArrowItems>();
        daily.Arrow.Cards = new List<DailyGiftArrowItems>();
        daily.Arrow.Rewards = Enumerable.Range(0, 7).Select(i =>
        {
            var slot = Child(daily.Arrow.gameObject, "Reward" + i, typeof(Animator)).AddComponent<DailyGiftArrowItems>();
            Child(slot.gameObject, "icon", typeof(Image));
            Child(slot.gameObject, "count", typeof(Text));
            return slot;
        }).ToList();

        var box = Prefab("DailyGiftBox", typeof(Animator), typeof(SpriteRenderer));
        var gift = box.AddComponent<DailyGift>();
        gift.GiftSprite = box.GetComponent<SpriteRenderer>();
        box.AddComponent<GameObjectPooler>().PooledObject = Prefab("Coin", typeof(SpriteRenderer));
        daily.GiftPrefab = box;
        // The main scene's money panel (its labels follow the account).
        var money = Child(Inactive("Hud"), "pnl_money").AddComponent<UiMoneyController>();
        money.KamaText = Child(money.gameObject, "Kamas", typeof(Text), typeof(UiGoltText)).GetComponent<Text>();
        money.GemsText = Child(money.gameObject, "Gems", typeof(Text), typeof(UiGemsText)).GetComponent<Text>();
        money.transform.parent.gameObject.SetActive(true);
        return root;
    }

    /// <summary>
    /// The collect button (wired as the prefab holds it) of the daily gift panel the main scene
    /// opened, once its bar has filled.
    /// </summary>
    private static Button Collect()
    {
        Assert.True(FrameDriver.RunUntil(() => Object.FindObjectOfType<DailyGiftRoot>() != null, 60));
        var daily = Object.FindObjectOfType<DailyGiftRoot>();
        var collect = daily.CollectButton.GetComponentInChildren<Button>();
        collect.onClick.AddListener(daily.OnClic);
        FrameDriver.Step();
        Assert.False(collect.interactable);
        Assert.True(FrameDriver.RunUntil(() => collect.interactable, 200));
        return collect;
    }

    [Fact]
    public void TheMainSceneOpensTheDailyGiftOnceADayWithTheStreaksRewards()
    {
        var pet = GameHandler.Instance.PetDataController;
        pet.PetData.StartDate = DateTime.Now.AddDays(-3.5);
        pet.PetData.Health = 100;
        pet.LastGiftDate = pet.StartDate.AddDays(2);
        pet.ConsecutifGift = 1;
        var scene = OpenMainScene(DailyGift());

        var collect = Collect();
        var kamas = int.Parse(Object.FindObjectOfType<DailyGiftRoot>().Arrow.Rewards[0].GetComponentInChildren<Text>().text);
        Assert.InRange(kamas, 11, 60);

        // Day two: the kamas and three foods.
        collect.onClick.Invoke();
        collect.onClick.Invoke();
        Assert.Equal(kamas, User.Instance.Gold);
        Assert.Equal(3, new[] { Cheap, Middle, Dear }.Sum(Inventory.Instance.GetItemQuantity));
        Assert.Equal(0, User.Instance.Gems + User.Instance.Tokens);
        Assert.Equal(2, pet.ConsecutifGift);
        Assert.Equal(pet.StartDate.AddDays(3), pet.LastGiftDate);

        // The box drops, opens by itself (the kamas fly to the money panel) and goes.
        Assert.True(FrameDriver.RunUntil(() => Object.FindObjectOfType<DailyGift>() != null, 100));
        Assert.True(FrameDriver.RunUntil(() => Object.FindObjectOfType<DailyGift>() == null && Object.FindObjectOfType<DailyGiftRoot>() == null, 600));
        Assert.Equal(kamas, User.Instance.Gold);
        Assert.Equal(kamas.ToString(), GameObject.Find("pnl_money").GetComponent<UiMoneyController>().KamaText.text);
        Inventory.Instance.Initialize(new List<SerializedItem>());

        // The scene again the same day: no gift. A day later, the day's gift adds two soaps.
        void Reopen()
        {
            Object.Destroy(Object.FindObjectOfType<MainScene>().gameObject);
            FrameDriver.Step();
            Object.Instantiate(scene);
        }
        Reopen();
        FrameDriver.Run(60);
        Assert.Null(Object.FindObjectOfType<DailyGiftRoot>());
        pet.LastGiftDate = pet.LastGiftDate.AddDays(-1);
        Reopen();
        Collect().onClick.Invoke();
        Assert.Equal(3, new[] { Cheap, Middle, Dear }.Sum(Inventory.Instance.GetItemQuantity));
        Assert.Equal(2, Inventory.Instance.GetItemQuantity(Soap));
        Assert.Equal(3, pet.ConsecutifGift);
    }

    [Fact]
    public void TheGiftWheelStoppedDuringItsFirstTurnComesToRest()
    {
        var wheel = Inactive("GiftWheel").AddComponent<GiftWheelDialog>();
        wheel.Panel = (RectTransform)Child(wheel.gameObject, "Panel").transform;
        wheel.WheelStartAnimationCurve = AnimationCurve.Linear(0, 0, 1, 1);
        wheel.gameObject.SetActive(true);
        FrameDriver.Run(10);

        // The stop ends the first turn, then three more, and the wheel rests.
        wheel.StopWheel();
        FrameDriver.Run(150);
        var rest = wheel.Panel.localRotation;
        FrameDriver.Run(10);
        Assert.Equal(rest, wheel.Panel.localRotation);
    }
}
