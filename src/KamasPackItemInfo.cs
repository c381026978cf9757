/*
 * Pack item carrying a kamas quantity and shop icon, auto-consumed by default.
 */
using UnityEngine;

public class KamasPackItemInfo : ItemInfo {
  public int KamasQuantity;

  public Sprite ShopIcon;

  public KamasPackItemInfo() {
    AutoConsumeItem = true;
  }
}
