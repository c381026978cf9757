/*
 * Binds a pet view to its data: on Awake it registers with GameHandler as a pet-data listener when
 * NeedPetData is set, and it unregisters when data is plugged in directly, on DontNeedPetData, or
 * on destroy. Equip and UnEquip change the PetDataController's skin record and the shown skin
 * together, and Equip reports the DressPet achievement once every SkinType slot holds a skin.
 */
using System.Linq;
using UnityEngine;

public class PetAnimationHandler : PetAnimation, PetDataListener
{
    public bool NeedPetData = true;
    
    
    private void Awake()
    {
        if (NeedPetData && GameHandler.Instance != null)
        {
            GameHandler.Instance.AddPetDataListener(this);
        }
    }

    public void DontNeedPetData()
    {
        GameHandler.Instance.RemovePetDataListener(this);
    }


    protected override void OnDestroy()
    {
        base.OnDestroy();

        if (GameHandler.Instance != null)
        {
            GameHandler.Instance.RemovePetDataListener(this);
        }
    }
    
    public void PlugToData(PetDataController dataController)
    {
        // Init with the supplied controller, then leave GameHandler's listener list, since the
        // data now comes from this call.
        Init(dataController);

        if (GameHandler.Instance != null)
        {
            GameHandler.Instance.RemovePetDataListener(this);
        }
    }


    public void Equip(SkinItemInfo skinItemInfo)
    {
        this.PetDataController.RemoveSkin(skinItemInfo.SkinType);
        this.PetDataController.AddSkin(skinItemInfo.SkinType, skinItemInfo.ItemId);

        // Checks each SkinType enum value with IsSkinEquiped, after the new skin is recorded, so
        // this item counts towards the full outfit.
        bool isDressed = System.Enum.GetValues(typeof(SkinType)).Cast<SkinType>().All(IsSkinEquiped);

        if (isDressed)
        {
            AchievementManager.Instance.SetAchievementValue(AchievementEvent.DressPet, 1);
        }

        SetSkin(skinItemInfo);
    }

    public SerializableSkin UnEquip(SkinType skinType)
    {
        SerializableSkin PrevSkin = PetDataController.RemoveSkin(skinType);
       
        RemoveSkin(skinType);

        return PrevSkin;
    }
}
