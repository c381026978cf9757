using System;

/// <summary>
/// What eating one gives: each stat is added to the matching gauge (Satiety to hunger, Calories to
/// weight).
/// </summary>
[Serializable]
public class FoodItemInfo : ItemInfo {
  public int Health;
  public int Happiness;
  public int Satiety;
  public int EnergyBonus;
  public int Calories;

  /// <summary>
  /// True when at least one stat is not 0.
  /// </summary>
  public bool HasCharacs() {
    return Health != 0 || Happiness != 0 || Satiety != 0 || EnergyBonus != 0 || Calories != 0;
  }

  public override int BonusSatiety() {
    return Satiety;
  }

  public override int BonusHealth() {
    return Health;
  }

  public override int BonusHappiness() {
    return Happiness;
  }

  public override int BonusCalories() {
    return Calories;
  }

  public override int BonusEnergy() {
    return EnergyBonus;
  }
}
