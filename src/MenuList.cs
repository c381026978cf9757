/*
 * Shows a horizontally scrolling list of item entries inside a CanvasGroup that is faded in or
 * out. FillWith destroys the current entries, instantiates one for each owned or shop-displayed
 * item, then sorts them. Show reveals the list and can scroll to a given item, and Hide empties
 * and hides it. The arrow buttons move the scroll by one entry width.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Utilities;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

[RequireComponent(typeof(CanvasGroup))]
public class MenuList : MonoBehaviour {
  public Button ArrowLeft;
  public Button ArrowRight;
  public CanvasGroup ScrollList;
  public MenuListItem ItemPrefab;
  public RectTransform List;

  void Awake() {
    Hide();

    ScrollRect scroll = ScrollList.GetComponent<ScrollRect>();
    ArrowLeft.onClick.AddListener(() => {
      float value = scroll.horizontalNormalizedPosition;
      if (value <= 0) {
        return;
      }
      scroll.DOHorizontalNormalizedPos(value - Step(), 0.5f);
    });
    ArrowRight.onClick.AddListener(() => {
      float value = scroll.horizontalNormalizedPosition;
      if (value >= 1) {
        return;
      }
      scroll.DOHorizontalNormalizedPos(value + Step(), 0.5f);
    });
  }

  /// <summary>
  /// Converts one entry's width into normalized scroll units: with content 1000 wide, a viewport of
  /// 600 and entries of 100, the step is 100 / (1000 - 600) = 0.25.
  /// </summary>
  float Step() {
    float width = List.rect.width;
    float viewport = ScrollList.GetComponent<RectTransform>().rect.width;
    float childWidth = List.childCount > 0 ? List.GetChild(0).GetComponent<RectTransform>().rect.width: 0;
    float numberStep = width - viewport;

    return childWidth / numberStep;
  }

  IEnumerator ScrollTo(ItemInfo item)
  {
    // Waits one frame so the entries just added by FillWith are in place before the index and
    // widths are read; index 2 then gives position 2 × step.
    yield return null;
    int idx = List.GetComponentsInChildren<MenuListItem>().IndexOf(a => a.Item.ItemId == item.ItemId);

    ScrollRect scroll = ScrollList.GetComponent<ScrollRect>();
    scroll.horizontalNormalizedPosition = idx * Step();
  }

  public void Show(ItemInfo item = null) {
    var group = GetComponent<CanvasGroup>();
    group.alpha = 1;
    group.interactable = true;
    group.blocksRaycasts = true;

    if (item != null) {
      StartCoroutine(ScrollTo(item));
    }
  }

  public void Hide() {
    Clean();

    var group = GetComponent<CanvasGroup>();
    group.alpha = 0;
    group.interactable = false;
    group.blocksRaycasts = false;
  }

  public void FillWith<T>(List<T> items) where T : ItemInfo {
    Clean();

    items.Where(ShouldDisplay).ToList().ForEach(AddToList);
    Sort();
  }

  public void Sort() {
    List<MenuListItem> list = GetComponentsInChildren<MenuListItem>().ToList();
    // Uses MenuListItem's own comparison, then reorders the siblings so the layout follows that
    // order.
    list.Sort();

    for (int i = 0; i < list.Count; i++) {
      list[i].transform.SetSiblingIndex(i);
    }
  }

  void AddToList(ItemInfo info) {
    MenuListItem item = Instantiate(ItemPrefab, List.transform, false);
    item.transform.localScale = Vector3.one;
    item.Init(info);
  }

  void Clean() {
    foreach (Transform child in List.transform) {
      Destroy(child.gameObject);
    }
  }

  static bool ShouldDisplay<T>(T info) where T : ItemInfo {
    return Inventory.Instance.HasItem(info.ItemId) || info.MustDisplayOnShop();
  }
}
