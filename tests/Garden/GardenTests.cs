using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class GardenTests : GardenScene
{
    [Fact]
    public void HatchedPetsAreListedAndAFullGardenSellsASlotThatADeletedMissionFrees()
    {
        using var server = new EvoServer();
        var first = HatchedPet(server, "Alpha", 1, 3);
        var second = HatchedPet(server, "Beta", 2, 1);
        var dialog = OpenGarden();

        Assert.True(WaitFor(() => Listed(dialog).Length == 2));
        Assert.Equal(new[] { first, second }.OrderBy(u => u), Listed(dialog).Select(i => i.Pet.Uid).OrderBy(u => u));
        var mru = dialog.Pet.Mru;
        Select(dialog, first);
        Assert.Equal("Alpha", dialog.Pet.PetName.text);

        // One slot: the first pet's mission fills it.
        Tab(dialog, true);
        Assert.True(mru.Actions.activeSelf);
        mru.Actions.GetComponentsInChildren<GardenMissionButton>().Single(b => b.Type == GardenMissionType.H6).GetComponent<Button>().onClick.Invoke();
        Assert.True(WaitFor(() => mru.Timers.gameObject.activeSelf));
        Assert.Equal("H6", (string)MissionOnServer(server, first)["type"]);

        // The garden is full: the second pet is offered a slot, 25 gems per slot owned plus one.
        Select(dialog, second);
        Assert.True(mru.Buy.gameObject.activeSelf);
        Assert.False(mru.Actions.activeSelf);
        Assert.Equal("50", mru.Buy.TxtPrice.text);
        User.Instance.Gems = 60;
        mru.Buy.BtnBuy.onClick.Invoke();
        Assert.Equal(10, User.Instance.Gems);
        Assert.Equal(2, User.Instance.GardenSlots);
        Assert.True(mru.Actions.activeSelf);

        // Cancelling the first pet's mission (confirmed) frees its slot on the server and here.
        Select(dialog, first);
        Assert.True(mru.Timers.gameObject.activeSelf);
        mru.Timers.DeleteBtn.onClick.Invoke();
        Answer("YES");
        Assert.True(WaitFor(() => mru.Actions.activeSelf));
        Assert.Null(MissionOnServer(server, first));
        Assert.Empty(GardenMissionManager.Instance.Missions());
    }

    [Fact]
    public void AMissionRunsItsTimeRefusesTheAdWithoutOneAndLootsItsGiftOnce()
    {
        using var server = new EvoServer();
        var pet = HatchedPet(server, "Alpha", 1, 3);
        var badge = Inactive("GardenBadge").AddComponent<UiGardenRedCount>();
        badge.Text = Child(badge.gameObject, "Count", typeof(Text)).GetComponent<Text>();
        badge.gameObject.SetActive(true);
        var dialog = OpenGarden();
        Assert.True(WaitFor(() => Listed(dialog).Length == 1));
        var mru = dialog.Pet.Mru;
        Tab(dialog, true);
        mru.Actions.GetComponentsInChildren<GardenMissionButton>().Single(b => b.Type == GardenMissionType.H2).GetComponent<Button>().onClick.Invoke();
        Assert.True(WaitFor(() => mru.Timers.gameObject.activeSelf));

        FrameDriver.Step();
        // No ad to watch: the speed-up is not offered.
        Assert.False(mru.Timers.AdBtn.gameObject.activeSelf);
        Assert.True(mru.Timers.NoAdTxt.gameObject.activeSelf);
        Assert.Equal("2h", mru.Timers.TypeTimerText.text);
        Assert.StartsWith("01:59:", mru.Timers.TimerText.text);
        Assert.Equal(0f, badge.Cg.alpha);

        // Two hours later (server clock) the mission has ended: the badge counts it and the ring
        // shows the gift.
        lock (server.Shop.Stub.State)
            MissionOnServer(server, pet)["startDate"] = DateTime.Now.AddHours(-2).AddSeconds(-1).ToString("o");
        RefreshMissions();
        FrameDriver.Run(31);
        Assert.Equal(1f, badge.Cg.alpha);
        Assert.Equal(1, badge.Count);
        Tab(dialog, false);
        Tab(dialog, true);
        Assert.True(mru.Gift.gameObject.activeSelf);

        UnityEngine.Random.InitState(3);
        mru.Gift.OnPointerClick(null);
        mru.Gift.OnPointerClick(null);
        GiftListDialog gifts = null;
        Assert.True(WaitFor(() => (gifts = UnityEngine.Object.FindObjectOfType<GiftListDialog>()) != null));
        Assert.Single(UnityEngine.Object.FindObjectsOfType<GiftListDialog>());
        Assert.Null(MissionOnServer(server, pet));
        var rows = gifts.GetComponentsInChildren<GiftListItem>().ToDictionary(r => r.Item.ItemId, r => r.Qty);
        // Two hours give 10 kamas an hour, give or take a quarter, and one food.
        Assert.InRange(rows[Kama], 15, 25);
        Assert.Single(rows.Keys, id => id == Cheap || id == Middle || id == Dear);

        gifts.RetrieveButton.onClick.Invoke();
        Assert.Equal(rows[Kama], User.Instance.Gold);
        foreach (var row in rows.Where(r => r.Key != Kama && r.Key != Gem))
            Assert.Equal(row.Value, Inventory.Instance.GetItemQuantity(row.Key));
        Assert.True(mru.Actions.activeSelf);
        FrameDriver.Run(31);
        Assert.Equal(0f, badge.Cg.alpha);
    }

    [Fact]
    public void LootDrawsFoodByItsPriceBelowTheDearest()
    {
        // Weights are the dearest price + 1 less each price: 31 for 10 kamas, 11 for 30, 1 for a gem.
        var gifts = UnityEngine.Object.Instantiate(GameHandler.Instance.GiftListPrefab);
        UnityEngine.Random.InitState(7);
        var looter = new GardenMissionLooter(GardenMissionType.H2, gifts);
        for (int i = 0; i < 4300; i++)
            looter.Loot();
        var rows = gifts.GetComponentsInChildren<GiftListItem>().ToDictionary(r => r.Item.ItemId, r => r.Qty);
        Assert.InRange(rows[Cheap], 2900, 3300);
        Assert.InRange(rows[Middle], 950, 1250);
        Assert.InRange(rows[Dear], 50, 150);
        // The shortest mission: a gem one time in four, one a time.
        Assert.InRange(rows[Gem], 950, 1200);
    }
}
