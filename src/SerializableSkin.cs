using System;

/// <summary>
/// A skin the pet wears: its slot and the item worn there.
/// </summary>
[Serializable]
public class SerializableSkin
{
    public SkinType SkinType;
    public int ItemId;
}
