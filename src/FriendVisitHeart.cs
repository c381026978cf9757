using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A heart for one like that friends' visits gave the pet. A tap on it pops it and tells OnClick,
/// which spawns the next one (InGameUIController).
/// </summary>
[RequireComponent(typeof(Button))]
public class FriendVisitHeart : MonoBehaviour
{
    public Action OnClick;

    private void Awake()
    {
        GetComponent<Button>().onClick.AddListener(Pop);
    }

    private void Pop()
    {
        Destroy(gameObject);

        if (OnClick != null)
        {
            OnClick();
        }
    }
}
