/*
 * Collection tab that, on click, has CollectionRoot turn off every panel and then turns its own
 * panel, sub panel and highlight back on.
 */
using UnityEngine;

public class CollectionPanelControler : MonoBehaviour {

    public CollectionRoot Root;
    public GameObject PanelToActivate;

    public GameObject SubPanelToActivate;

    public GameObject SelectedSprite;

    public bool GreatPanel;

    private bool m_selected;

    public void OnClic()
    {
        Root.DisableAllPanel();
        SetSelected(true);
    }

    public void SetSelected(bool select)
    {
        if (select)
        {
            // Selecting sets the pet view's top edge to -50 for a great panel and to -290
            // otherwise. TopParent is hidden only for great panels.
            Root.PetViewTransform.offsetMax = new Vector2(Root.PetViewTransform.offsetMax.x, GreatPanel ? -50f : -290f);
            Root.TopParent.SetActive(!GreatPanel);
        }

        PanelToActivate.SetActive(select);
        SubPanelToActivate.SetActive(select);

        SelectedSprite.SetActive(select);
        m_selected = select;
    }
}
