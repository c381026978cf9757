/// <summary>
/// Pack item carrying a token quantity, set to auto-consume by default.
/// </summary>
public class TokenPackItemInfo : ItemInfo {
  public int TokenQuantity;

  public TokenPackItemInfo() {
    AutoConsumeItem = true;
  }
}
