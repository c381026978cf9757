using System;
using UnityEngine;

/// <summary>
/// Makes a tutorial egg choosable: while enabled, a tap on the egg's collider gives the egg to
/// OnSelect.
/// </summary>
public class TutoEggSelection : MonoBehaviour
{
    public Action<GameObject> OnSelect;

    void Awake()
    {
        enabled = false;
    }

    void OnMouseDown()
    {
        if (!enabled || OnSelect == null)
        {
            return;
        }

        OnSelect(gameObject);
    }
}
