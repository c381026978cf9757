using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// A gift box of the gift screen: the items (ItemsID with the same index in ItemCount) and tokens
/// it holds. A click, or AutoOpen when the screen closes, opens it once: its content goes to the
/// inventory and the account, then the box goes away.
/// </summary>
public class Gift : MonoBehaviour, IPointerClickHandler
{
    public string Title;
    public List<int> ItemsID = new List<int>();
    public List<int> ItemCount = new List<int>();
    public int Token;

    [HideInInspector]
    public Action OnOpened;

    private bool _opened;

    public void OnPointerClick(PointerEventData eventData)
    {
        Open();
    }

    public void AutoOpen()
    {
        Open();
    }

    private void Open()
    {
        if (_opened)
        {
            return;
        }

        _opened = true;
        for (var i = 0; i < ItemsID.Count; i++)
        {
            Inventory.Instance.AddItem(ItemsID[i], ItemCount[i]);
        }
        User.Instance.Tokens += Token;
        SaveManager.Instance.SaveAccount();

        if (OnOpened != null)
        {
            OnOpened();
        }
        Destroy(gameObject);
    }
}
