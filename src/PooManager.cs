using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shows the pet's droppings in the main scene: those of the save at start, then each new one
/// (PetDataController.DoDefecate). Cleaning one removes it from the save. Each dropping shows the
/// clip of the pet's poo decoration (PetData.PooItemId).
/// </summary>
public class PooManager : MonoBehaviour
{
    public static PooManager Instance;

    public Poo PooPrefab;

    private readonly List<Poo> _poos = new List<Poo>();

    private void Awake()
    {
        Instance = this;
    }

    private void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;
        }
    }

    private void Start()
    {
        foreach (SerializableVector3 position in GameHandler.Instance.PetDataController.PooPositions)
        {
            SpawnPoo(position);
        }
    }

    /// <summary>
    /// Shows a dropping at the position, relative to this object. The caller keeps the position in
    /// the save.
    /// </summary>
    public Poo SpawnPoo(SerializableVector3 position)
    {
        Poo poo = Instantiate(PooPrefab, transform, false);
        poo.transform.localPosition = new Vector3(position.X, position.Y, position.Z);
        poo.Init(position, GetPooClip(GameHandler.Instance.PetDataController.PetData.PooItemId));
        _poos.Add(poo);
        return poo;
    }

    /// <summary>
    /// Shows every dropping with the clip of this poo decoration. The id itself is already saved
    /// by the caller (BackgroundManager.EquipPoo).
    /// </summary>
    public void SetPooItemId(int pooItemId)
    {
        GameObject clip = GetPooClip(pooItemId);
        foreach (Poo poo in _poos)
        {
            poo.SetAnimation(clip);
        }
    }

    /// <summary>
    /// Cleans a dropping: it leaves the save and the scene. Fewer droppings dirty the pet less
    /// over time.
    /// </summary>
    public void RemovePoo(Poo poo)
    {
        _poos.Remove(poo);
        GameHandler.Instance.PetDataController.PooPositions.Remove(poo.Position);
        Destroy(poo.gameObject);

        DataAnalyzeManager.Instance.Send(new PetRemovePoo());
        SaveManager.Instance.SavePet();
    }

    /// <summary>
    /// A pet without a poo decoration (id 0 or less) shows the default one.
    /// </summary>
    private static GameObject GetPooClip(int pooItemId)
    {
        int itemId = pooItemId > 0 ? pooItemId : PetSettingsHandler.Instance.PetSettings.DefaultPooItemId;
        DecorationItemInfo decoration = (DecorationItemInfo) ItemManager.Instance.ItemsInfos[itemId];
        return AnimationResourceLibrary.Instance.GetPooAnimation(decoration.PooAnimation);
    }
}
