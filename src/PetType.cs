using System;
using UnityEngine;

/// <summary>
/// One breed: its server id, the name its animations and textures are filed under
/// (flash/pets/AnimName/..., textures/Pets/AnimName/...) and its translation key.
/// </summary>
[Serializable]
public class PetType : ScriptableObject
{
    public NetworkDrarovioType NetworkDrarovioType;

    public string AnimName;

    /// <summary>
    /// Translation key of the breed name.
    /// </summary>
    public string Name;

    /// <summary>
    /// The breed id, the same number as NetworkDrarovioType (PetData.DrarovioTypeId).
    /// </summary>
    public int Id
    {
        get { return (int) NetworkDrarovioType; }
    }

    public string GetTranslatedName()
    {
        var instance = TranslationBase.Instance;
        return instance != null ? instance.GetTranslationFor(Name) : Name;
    }
}
