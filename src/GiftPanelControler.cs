using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A tab of the gift screen: clicking it deselects every tab of the GiftRoot, then shows its own
/// panel and greys its button.
/// </summary>
[RequireComponent(typeof(Button))]
public class GiftPanelControler : MonoBehaviour
{
    public GameObject PanelToActivate;

    private void Awake()
    {
        GetComponent<Button>().onClick.AddListener(OnClic);
    }

    /// <summary>
    /// The root calls it from its OnEnable, possibly before this tab's Awake.
    /// </summary>
    public void OnClic()
    {
        GetComponentInParent<GiftRoot>().DisableAllPanel();
        SetSelected(true);
    }

    public void SetSelected(bool selected)
    {
        PanelToActivate.SetActive(selected);
        GetComponent<Button>().interactable = !selected;
    }

    public void SetActive(bool active)
    {
        gameObject.SetActive(active);
    }
}
