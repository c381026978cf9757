/*
 * A news list row. A click anywhere on it forwards to OnClick, and once Read is set the icon
 * switches to the read sprite on the next frame.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UiNewsArticle : MonoBehaviour,IPointerClickHandler
{
    public Sprite UnReadPrefab;
    public Sprite ReadPrefab;
    public Image Icon;
    public Text Category;
    public Text Title;
    public Text Date;
    public Image ImgSelected;
    public Button BtnVisit;

    [HideInInspector]
    public Action OnClick;
    [HideInInspector]
    public long ArticleId;
    [HideInInspector]
    public bool Read;

    /// <summary>
    /// Nothing here sets the unread sprite, so clearing Read later leaves the read icon in place.
    /// </summary>
    private void Update ()
    {
        if (!Read) return;
        
        Icon.sprite = ReadPrefab;
    }

    public void OnPointerClick (PointerEventData eventData)
    {
        if(OnClick != null) OnClick ();
    }
}
