/*
 * Serializable record of a card's type, value, color and drop-rate percentage.
 */
using System;

namespace SevenData.Game.Asset
{
  [Serializable()]
  public class CardDefinition
  {
    public string type;
    public string value;
    public string color;
    public float percentDropRate;
  }
}
