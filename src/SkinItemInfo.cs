/*
 * Shop item for a skin, holding its skin type and skin name.
 */
using System;

[Serializable]
public class SkinItemInfo : ItemInfo {
  public SkinType SkinType;

  public string SkinName;
}
