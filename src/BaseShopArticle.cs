/*
 * Base for a clickable shop list entry: subclasses fill it from an ItemInfo and draw its selection
 * state, and a pointer click runs the assigned OnClick callback if one is set.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

public abstract class BaseShopArticle : MonoBehaviour, IPointerClickHandler 
{
    public Sprite IconKama, IconGem;
    [HideInInspector]public ItemInfo Item;
    [HideInInspector]public Action OnClick;

    public abstract void Init(ItemInfo info);
    public abstract void Select(bool selected);

    public void OnPointerClick(PointerEventData eventData)
    {
        if (OnClick != null)
            OnClick();
    }
}
