using System;

/// <summary>
/// A decoration shows its Icon in a corner of the room. A POO decoration instead names the poo
/// animation (flash/poos/PooAnimation) that replaces the pet's poos.
/// </summary>
[Serializable]
public class DecorationItemInfo : ItemInfo {
  public DecorationType DecorationType;

  public string PooAnimation;
}
