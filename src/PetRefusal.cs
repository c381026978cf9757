using System;

/// <summary>
/// A wish the pet refused. Date is a DateTime in binary form (DateTime.ToBinary), as saved.
/// </summary>
[Serializable]
public class PetRefusal
{
    public bool Bontarian;
    public long Date;
    public PetDesireManager.DesireType DesireType;

    public override string ToString()
    {
        return DesireType + " bontarian=" + Bontarian + " date=" + Date;
    }
}
