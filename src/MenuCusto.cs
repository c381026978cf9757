/*
 * Drives a customization panel with five category buttons (hat, mask, accessory, decoration,
 * background) that share one MenuList. Clicking a button toggles its category. Opening selects
 * that button, deselects the other four, fills the list with that category's items from
 * ItemManager and shows it. Closing deselects all five and hides the list. Selecting or
 * deselecting a button also enables or disables a matching delete pin, on the pet's in-game UI or
 * on BackgroundManager, except for background, which only changes the button. Open routes an
 * existing item to its category and scrolls the list to it.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuCusto : MonoBehaviour {
  public MenuList List;
  public Button BtnHat;
  public Button BtnMask;
  public Button BtnAccessory;
  public Button BtnDeco;
  public Button BtnBg;
  public Button BtnBack;

  /// <summary>
  /// Cached SelectionButton components of the five buttons, fetched lazily by the Select methods;
  /// each stays null until its Select method first runs.
  /// </summary>
  SelectionButton _selectionHat;
  SelectionButton _selectionMask;
  SelectionButton _selectionAccessory;
  SelectionButton _selectionDeco;
  SelectionButton _selectionBg;


  /// <summary>
  /// Wires each category button to its toggle; the SelectionButton lookups happen later, from
  /// OnEnable onward.
  /// </summary>
  void Awake() {
    BtnHat.onClick.AddListener(ToggleHat);
    BtnMask.onClick.AddListener(ToggleMask);
    BtnAccessory.onClick.AddListener(ToggleAccessory);
    BtnDeco.onClick.AddListener(ToggleDeco);
    BtnBg.onClick.AddListener(ToggleBg);
  }

  /// <summary>
  /// Resets every button to unselected and disables the head, face, accessory and decoration delete
  /// pins whenever the panel is shown, so no category stays open from a previous visit; OnDisable
  /// does the same on hide.
  /// </summary>
  void OnEnable() {
    SelectHat(false);
    SelectMask(false);
    SelectAccessory(false);
    SelectDeco(false);
    SelectBg(false);
  }

  void OnDisable() {
    SelectHat(false);
    SelectMask(false);
    SelectAccessory(false);
    SelectDeco(false);
    SelectBg(false);
  }

  /// <summary>
  /// Picks the category from the item: Decoration and Background by ItemType, then HEAD, FACE or
  /// ACCESSORY by SkinType for a SkinItemInfo. A null item, or a non-skin item of any other type,
  /// does nothing. The item is passed on so the list scrolls to it.
  /// </summary>
  public void Open(ItemInfo item) {
    if (item == null) {
      return;
    }
    
    if (item.ItemType == ItemType.Decoration) {
      OpenDeco(item);
    }
    
    if (item.ItemType == ItemType.Background) {
      OpenBg(item);
    }
    
    var skinItem = item as SkinItemInfo;
    if (skinItem == null) {
      return;
    }

    if (skinItem.SkinType == SkinType.HEAD) {
      OpenHat(item);
    }

    if (skinItem.SkinType == SkinType.FACE) {
      OpenMask(item);
    }

    if (skinItem.SkinType == SkinType.ACCESSORY) {
      OpenAccessory(item);
    }
  }

  /// <summary>
  /// A null cache means SelectHat has never run, which counts as unselected, so the first click
  /// opens the category; later clicks alternate between open and close.
  /// </summary>
  public void ToggleHat() {
    if (_selectionHat == null || !_selectionHat.IsSelected()) {
      OpenHat();
    }
    else {
      CloseHat();
    }
  }

  /// <summary>
  /// Selecting the hat button and clearing the others keeps at most one category marked; the list
  /// is then refilled with HEAD skins and shown, scrolling to item when one is given. The other
  /// Open methods follow the same steps for their own category.
  /// </summary>
  public void OpenHat(ItemInfo item = null) {
    SelectHat(true);
    SelectMask(false);
    SelectAccessory(false);
    SelectDeco(false);
    SelectBg(false);

    List.FillWith(ItemManager.Instance.SkinItemsInfosByType[SkinType.HEAD]);
    List.Show(item);
  }

  /// <summary>
  /// Clears all five buttons, not just the hat, and hides the list, which also destroys its
  /// entries.
  /// </summary>
  public void CloseHat() {
    SelectHat(false);
    SelectMask(false);
    SelectAccessory(false);
    SelectDeco(false);
    SelectBg(false);

    List.Hide();
  }

  public void ToggleMask() {
    if (_selectionMask == null || !_selectionMask.IsSelected()) {
      OpenMask();
    }
    else {
      CloseMask();
    }
  }

  public void OpenMask(ItemInfo item = null) {
    SelectMask(true);
    SelectHat(false);
    SelectAccessory(false);
    SelectDeco(false);
    SelectBg(false);

    List.FillWith(ItemManager.Instance.SkinItemsInfosByType[SkinType.FACE]);
    List.Show(item);
  }

  public void CloseMask() {
    SelectMask(false);
    SelectHat(false);
    SelectAccessory(false);
    SelectDeco(false);
    SelectBg(false);

    List.Hide();
  }

  public void ToggleAccessory() {
    if (_selectionAccessory == null || !_selectionAccessory.IsSelected()) {
      OpenAccessory();
    }
    else {
      CloseAccessory();
    }
  }

  public void OpenAccessory(ItemInfo item = null) {
    SelectAccessory(true);
    SelectMask(false);
    SelectHat(false);
    SelectDeco(false);
    SelectBg(false);

    List.FillWith(ItemManager.Instance.SkinItemsInfosByType[SkinType.ACCESSORY]);
    List.Show(item);
  }

  public void CloseAccessory() {
    SelectAccessory(false);
    SelectMask(false);
    SelectHat(false);
    SelectDeco(false);
    SelectBg(false);

    List.Hide();
  }

  public void ToggleDeco() {
    if (_selectionDeco == null || !_selectionDeco.IsSelected()) {
      OpenDeco();
    }
    else {
      CloseDeco();
    }
  }

  /// <summary>
  /// Decorations and backgrounds come from ItemsInfosByType keyed by ItemType rather than from the
  /// skin table keyed by SkinType.
  /// </summary>
  public void OpenDeco(ItemInfo item = null) {
    SelectDeco(true);
    SelectMask(false);
    SelectAccessory(false);
    SelectHat(false);
    SelectBg(false);

    List.FillWith(ItemManager.Instance.ItemsInfosByType[ItemType.Decoration]);
    List.Show(item);
  }

  public void CloseDeco() {
    SelectDeco(false);
    SelectMask(false);
    SelectAccessory(false);
    SelectHat(false);
    SelectBg(false);

    List.Hide();
  }

  public void ToggleBg() {
    if (_selectionBg == null || !_selectionBg.IsSelected()) {
      OpenBg();
    }
    else {
      CloseBg();
    }
  }

  public void OpenBg(ItemInfo item = null) {
    SelectBg(true);
    SelectMask(false);
    SelectAccessory(false);
    SelectDeco(false);
    SelectHat(false);

    List.FillWith(ItemManager.Instance.ItemsInfosByType[ItemType.Background]);
    List.Show(item);
  }

  public void CloseBg() {
    SelectBg(false);
    SelectMask(false);
    SelectAccessory(false);
    SelectDeco(false);
    SelectHat(false);

    List.Hide();
  }

  /// <summary>
  /// Fetches and caches the SelectionButton on first use, then mirrors the selection on the pet
  /// UI's head delete pin: enabled while the hat category is open, disabled otherwise. SelectMask
  /// and SelectAccessory do the same for the face and accessory pins.
  /// </summary>
  void SelectHat(bool selected) {
    if (_selectionHat == null) {
      _selectionHat = BtnHat.GetComponent<SelectionButton>();
    }
    _selectionHat.SetSelected(selected);

    if (selected) {
      Pet.Instance.InGameUiController.EnableHeadDeletePin();
    } else {
      Pet.Instance.InGameUiController.DisableHeadDeletePin();
    }
  }

  void SelectMask(bool selected) {
    if (_selectionMask == null) {
      _selectionMask = BtnMask.GetComponent<SelectionButton>();
    }
    _selectionMask.SetSelected(selected);

    if (selected) {
      Pet.Instance.InGameUiController.EnableFaceDeletePin();
    } else {
      Pet.Instance.InGameUiController.DisableFaceDeletePin();
    }
  }

  void SelectAccessory(bool selected) {
    if (_selectionAccessory == null) {
      _selectionAccessory = BtnAccessory.GetComponent<SelectionButton>();
    }
    _selectionAccessory.SetSelected(selected);

    if (selected) {
      Pet.Instance.InGameUiController.EnableAccessoryDeletePin();
    } else {
      Pet.Instance.InGameUiController.DisableAccessoryDeletePin();
    }
  }

  /// <summary>
  /// Decoration pins live on BackgroundManager instead of the pet UI.
  /// </summary>
  void SelectDeco(bool selected) {
    if (_selectionDeco == null) {
      _selectionDeco = BtnDeco.GetComponent<SelectionButton>();
    }
    _selectionDeco.SetSelected(selected);

    if (selected) {
      BackgroundManager.Instance.EnableDecorationsDeletePin();
    } else {
      BackgroundManager.Instance.DisableDecorationsDeletePin();
    }
  }

  /// <summary>
  /// Only changes the button state; no delete pin is toggled for backgrounds.
  /// </summary>
  void SelectBg(bool selected) {
    if (_selectionBg == null) {
      _selectionBg = BtnBg.GetComponent<SelectionButton>();
    }
    _selectionBg.SetSelected(selected);
  }
}
