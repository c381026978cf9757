/*
 * Shows the garden pets as a horizontally scrolling strip. On Awake it hides itself, wires the
 * arrow buttons to tween the ScrollRect by one item width, and requests the garden pet list from
 * the API. On success it rebuilds the list with one GardenListItem per pet, sorts it, selects the
 * first item and reveals itself through the CanvasGroup. An empty list or an API error shows a
 * message box instead. OnSelected is called directly in FillWith and copied into each item, so it
 * is expected to be set before the reply arrives.
 */
using System;
using System.Collections;
using System.Linq;
using Com.Pelnerix.Dofuspets.Swagger.Api;
using Com.Pelnerix.Dofuspets.Swagger.Model;
using DG.Tweening;
using Newtonsoft.Json.Utilities;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(CanvasGroup))]
public class GardenList : MonoBehaviour
{
    public Button          ArrowLeft;
    public Button          ArrowRight;
    public CanvasGroup     ScrollList;
    public GardenListItem  ItemPrefab;
    public RectTransform   List;
    
    [HideInInspector] public Action<GardenListItem> OnSelected;

    private void Awake()
    {
        Hide();
        
        var scroll = ScrollList.GetComponent<ScrollRect>();
        ArrowLeft.onClick.AddListener(() =>
        {
            var pos = scroll.horizontalNormalizedPosition;
            // At the left edge (0) the arrow does nothing. Otherwise it tweens left over 0.5 s by
            // one item's share of the scrollable range.
            if (pos <= 0) return;
            scroll.DOHorizontalNormalizedPos(pos - Step(), 0.5f);
        });
        ArrowRight.onClick.AddListener(() =>
        {
            var pos = scroll.horizontalNormalizedPosition;
            // At the right edge (1) the arrow does nothing.
            if (pos >= 1) return;
            scroll.DOHorizontalNormalizedPos(pos + Step(), 0.5f);
        });

        // The request starts in Awake and fills the list asynchronously. The empty check keeps
        // FillWith from calling First() on an empty list.
        DofusPetsApi.Instance.GardenList().OnSuccess((pets) =>
        {
            if (pets.IsEmpty()) EmptyListError();
            else
            {
                FillWith(pets);
                Show();
            }
        }).OnError(GetListError).Call();
    }

    private static void EmptyListError()
    {
        Debug.Log("Empty garden pet list");
        var it = MessageBox2.Instance.Create(MessageBox2.BoxType.Default);
        it.Message.text = TranslationBase.Instance.GetTranslationFor("GardenPetsLoadError");
        it.SetDefaultButton(UiMessageBoxController.Color.Green, TranslationBase.Instance.GetTranslationFor("OK"));
        it.ScrollIn();
    }
    
    private static void GetListError(IO.Swagger.Client.ApiException e)
    {
        Debug.LogWarning("Unable to retrieve garden pets : " + e.ErrorCode);
        var it = MessageBox2.Instance.Create(MessageBox2.BoxType.Default);
        it.Message.text = TranslationBase.Instance.GetTranslationFor("GardenPetsLoadError") + " (" + e.ErrorCode + ")";
        it.SetDefaultButton(UiMessageBoxController.Color.Red, TranslationBase.Instance.GetTranslationFor("OK"));
        it.ScrollIn();
    }

    /// <summary>
    /// Converts one item's width into normalized scroll units, because the scrollable distance is
    /// the content width minus the viewport width. Example: content 1000, viewport 400 and item 100
    /// give 100 / 600 ≈ 0.167 per step. With no children the step is 0.
    /// </summary>
    private float Step()
    {
        var listWidth   = List.rect.width;
        var scrollWidth = ScrollList.GetComponent<RectTransform>().rect.width;
        var itemWidth   = List.childCount <= 0 ? 0 :List.GetChild(0).GetComponent<RectTransform>().rect.width;
        return itemWidth / (listWidth - scrollWidth);
    }
    
    private IEnumerator ScrollTo(GardenPet pet)
    {
        // Finds the item whose pet has the same Uid and jumps straight to its index times one
        // step, with no tween.
        yield return null; // wait one frame to avoid recalculation during awake
        var idx = List.GetComponentsInChildren<GardenListItem>().IndexOf((a) => a.Pet.Uid == pet.Uid);
        var scroll = ScrollList.GetComponent<ScrollRect>();
        scroll.horizontalNormalizedPosition = idx * Step();
    }
    
    public void Show(GardenPet pet = null)
    {
        var group = GetComponent<CanvasGroup>();
        group.alpha = 1;
        group.interactable = true;
        group.blocksRaycasts = true;
        // The list only scrolls when a pet is given; otherwise it keeps its current position.
        if (pet != null) StartCoroutine(ScrollTo(pet));
    }

    public void Hide()
    {
        Clean();
        
        var group = GetComponent<CanvasGroup>();
        group.alpha = 0;
        group.interactable = false;
        group.blocksRaycasts = false;
    }

    public void FillWith(System.Collections.Generic.List<GardenPet> items)
    {
        Clean();
        // Each pet becomes an item, and the items are then ordered by GardenListItem.CompareTo
        // before the first one is selected.
        items.ForEach(AddToList);
        Sort();
        OnSelected(GetComponentsInChildren<GardenListItem>().First());
    }

    public void Sort()
    {
        var list = GetComponentsInChildren<GardenListItem>().ToList();
        list.Sort();
        // Only the sibling order changes, and the layout then places the items in that order.
        for (var i = 0; i < list.Count; i++) list[i].transform.SetSiblingIndex(i);
    }

    private void AddToList(GardenPet pet)
    {
        Debug.Log(pet.Creation.Name);
        var obj = Instantiate(ItemPrefab, List.transform, false);
        obj.transform.localScale = Vector3.one;
        obj.Init(pet);
        // Every item shares the list's selection callback.
        obj.OnSelected = OnSelected;
    }

    private void Clean()
    {
        // Destroy takes effect at the end of the frame, not immediately.
        foreach (Transform child in List.transform) Destroy(child.gameObject);
    }
}
