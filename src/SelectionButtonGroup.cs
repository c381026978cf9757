using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps at most one of its buttons selected: a click on one selects it and deselects the others.
/// Callers fill Buttons and call Init, or call Add for one button at a time.
/// </summary>
public class SelectionButtonGroup : MonoBehaviour
{
    public List<SelectionButton> Buttons = new List<SelectionButton>();

    /// <summary>
    /// Listens to every button of the list and shows them all deselected. Calling it again after
    /// more buttons were added is safe: a button is listened to once.
    /// </summary>
    public void Init()
    {
        foreach (SelectionButton button in Buttons)
        {
            Listen(button);
            button.SetSelected(false);
        }
    }

    public void Add(SelectionButton button)
    {
        Buttons.Add(button);
        Listen(button);
        button.SetSelected(false);
    }

    private void Listen(SelectionButton button)
    {
        button.OnClick -= Select;
        button.OnClick += Select;
    }

    /// <summary>
    /// A button removed from the list (or destroyed) is left alone.
    /// </summary>
    private void Select(SelectionButton selected)
    {
        if (!Buttons.Contains(selected))
        {
            return;
        }

        foreach (SelectionButton button in Buttons.ToArray())
        {
            if (button != null && button != selected)
            {
                button.SetSelected(false);
            }
        }

        selected.SetSelected(true);
    }
}
