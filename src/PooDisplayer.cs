using UnityEngine;

/// <summary>
/// Shows droppings on a pet picture (beauty contest), apart from the main scene's PooManager: they
/// are not in the save and tapping them cleans nothing.
/// </summary>
public class PooDisplayer : MonoBehaviour
{
    public Poo PooPrefab;

    /// <summary>
    /// Places a dropping at the position, relative to this object; its clip comes with SetItemId.
    /// </summary>
    public Poo SpawnPoo(SerializableVector3 position)
    {
        Poo poo = Instantiate(PooPrefab, transform, false);
        poo.transform.localPosition = new Vector3(position.X, position.Y, position.Z);
        // A disabled Poo ignores taps.
        poo.enabled = false;
        return poo;
    }
}

public static class PooDisplayerExtension
{
    /// <summary>
    /// Shows the clip of this poo decoration; an id of 0 or less shows the default one.
    /// </summary>
    public static void SetItemId(this Poo poo, int pooItemId)
    {
        int itemId = pooItemId > 0 ? pooItemId : PetSettingsHandler.Instance.PetSettings.DefaultPooItemId;
        DecorationItemInfo decoration = (DecorationItemInfo) ItemManager.Instance.ItemsInfos[itemId];
        poo.SetAnimation(AnimationResourceLibrary.Instance.GetPooAnimation(decoration.PooAnimation));
    }
}
