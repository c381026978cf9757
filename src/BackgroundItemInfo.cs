using System;
using UnityEngine;

/// <summary>
/// The four layers of a background, from back to front.
/// </summary>
[Serializable]
public class BackgroundItemInfo : ItemInfo {
  public Sprite BackgroundTexture1;
  public Sprite BackgroundTexture2;
  public Sprite BackgroundTexture3;
  public Sprite BackgroundTexture4;

  /// <summary>
  /// Frees the layer textures once another background is shown. The sprites stay referenced, so
  /// the background can be shown again.
  /// </summary>
  public void Unload() {
    UnloadTexture(BackgroundTexture1);
    UnloadTexture(BackgroundTexture2);
    UnloadTexture(BackgroundTexture3);
    UnloadTexture(BackgroundTexture4);
  }

  private static void UnloadTexture(Sprite sprite) {
    if (sprite != null && sprite.texture != null)
      Resources.UnloadAsset(sprite.texture);
  }
}
