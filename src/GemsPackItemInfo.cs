using UnityEngine;

public class GemsPackItemInfo : ItemInfo {
  public int GemsQuantity;

  public Sprite ShopIcon;

  /// <summary>
  /// Gems packs default to AutoConsumeItem being true.
  /// </summary>
  public GemsPackItemInfo() {
    AutoConsumeItem = true;
  }
}
