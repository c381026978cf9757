/*
 * Rolls a mission's rewards and adds each one to the gift dialog. Loot runs six rolls in a fixed
 * order. Kamas and one food are always rolled. Gems have a 25% chance. Treatments, custom skins
 * and decorations get likelier as the mission type's integer value rises.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Random = UnityEngine.Random;

public class GardenMissionLooter
{
    private readonly GardenMissionType _type;
    private readonly GiftListDialog _dialog;

    public GardenMissionLooter(GardenMissionType type, GiftListDialog dialog)
    {
        _type = type;
        _dialog = dialog;
    }

    public void Loot()
    {
        AddKamas();
        AddGems();
        AddFoods();
        AddTreatments();
        AddCustom();
        AddDecoration();
    }

    private void AddKamas()
    {
        double duration = GardenMissionUtils.DurationFrom(_type).TotalHours;
        // A 2-hour mission gives 10 × 2 × 0.75..1.25, which rounds to between 15 and 25 kamas.
        int amount = Convert.ToInt32(Math.Round(10 * duration * Random.Range(0.75f, 1.25f)));
        _dialog.AddItem(ItemManager.Instance.ItemsInfos[ItemManager.OneKama], amount);
    }

    private void AddGems()
    {
        float chance = Random.Range(0f, 1f);
        if (chance > 0.25f)
        {
            return;
        }

        // The gem count is the type's integer value plus one.
        _dialog.AddItem(ItemManager.Instance.ItemsInfos[ItemManager.OneGem], (int)_type + 1);
    }

    private void AddFoods()
    {
        _dialog.AddItem(GetPonderatedItem(ItemType.Food), 1);
    }

    private void AddTreatments()
    {
        // Type 0 gets the 0.01 floor, so 1%; type 3 reaches 1, so the roll always passes.
        float max = Mathf.Max(0.01f, (int)_type / 3.0f);
        float chance = Random.Range(0f, 1f);
        if (chance > max)
        {
            return;
        }

        _dialog.AddItem(GetPonderatedItem(ItemType.Treatment), 1);
    }

    private void AddCustom()
    {
        // Type 3 gives a 2% chance; type 0 falls back to the 0.1% floor.
        float max = Mathf.Max(0.001f, (int)_type * 0.02f / 3.0f);
        float chance = Random.Range(0f, 1f);
        if (chance > max)
        {
            return;
        }

        var customSkins = ItemManager.Instance.ItemsInfosByType[ItemType.Skin]
            .Where(i => i.GardenMissionExclusive)
            .ToList();
        _dialog.AddItem(customSkins[(int)Random.Range(0f, (float)customSkins.Count)], 1);
    }

    private void AddDecoration()
    {
        float max = Mathf.Max(0.001f, (int)_type * 0.02f / 3.0f);
        float chance = Random.Range(0f, 1f);
        if (chance > max)
        {
            return;
        }

        var missionDecorations = ItemManager.Instance.ItemsInfosByType[ItemType.Decoration]
            .Where(i => i.GardenMissionExclusive)
            .ToList();

        _dialog.AddItem(missionDecorations[(int)Random.Range(0f, (float)missionDecorations.Count)], 1);
    }

    private static ItemInfo GetPonderatedItem(ItemType itemType)
    {
        int maxPrice = ItemManager.Instance.MaxPriceByType[itemType];
        List<ItemInfo> pool = ItemManager.Instance.ItemsInfosByType[itemType];
        List<ItemInfo> items = new List<ItemInfo>(pool);
        int totalPonderatedPrice =
            ItemManager.Instance.InversedTotalPriceByType[itemType];
        // Each item weighs maxPrice minus its weighted price, so cheaper items are likelier. With
        // maxPrice 10 and prices 4 and 8, the weights are 6 and 2, and a stop of 5 picks the first
        // item.
        float stop = Random.Range(0f, totalPonderatedPrice);
        float seek = 0f;
        foreach (ItemInfo item in items)
        {
            seek += maxPrice - item.PonderatedPrice();
            if (seek > stop)
            {
                return item;
            }
        }

        // Reached only when the running weights never pass stop.
        return null;
    }
}
