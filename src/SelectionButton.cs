using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A button that stays selected: tabs and list rows. SetSelected shows the state and raises
/// OnSelect or OnDeSelect. A click alone changes nothing; a SelectionButtonGroup holding the button
/// selects it and deselects the others.
/// </summary>
[RequireComponent(typeof(Button))]
public class SelectionButton : MonoBehaviour
{
    /// <summary>
    /// Shown while selected, hidden otherwise. Optional.
    /// </summary>
    public GameObject SelectedMark;

    public event Action OnSelect;
    public event Action OnDeSelect;

    /// <summary>
    /// Raised on every click of the button, for the group.
    /// </summary>
    public event Action<SelectionButton> OnClick;

    private bool _selected;

    private void Awake()
    {
        GetComponent<Button>().onClick.AddListener(() =>
        {
            if (OnClick != null)
            {
                OnClick(this);
            }
        });
    }

    public bool IsSelected()
    {
        return _selected;
    }

    /// <summary>
    /// Raises its event even when the state does not change, so callers can reset a row's buttons.
    /// </summary>
    public void SetSelected(bool selected)
    {
        _selected = selected;

        if (SelectedMark != null)
        {
            SelectedMark.SetActive(selected);
        }

        if (selected)
        {
            if (OnSelect != null)
            {
                OnSelect();
            }
        }
        else if (OnDeSelect != null)
        {
            OnDeSelect();
        }
    }
}
