/*
 * Tab button that passes its TypeIndex to CollectionRoot.OnChangeType on click and toggles its
 * highlight sprite.
 */
using UnityEngine;

public class CollectionButton : MonoBehaviour {

    public int TypeIndex;
    public CollectionRoot Root;
    public GameObject SelectedSprite;

    public void OnClic()
    {
        Root.OnChangeType(TypeIndex);
    }

    public void SetSelected(bool selected)
    {
        SelectedSprite.SetActive(selected);
    }
}
