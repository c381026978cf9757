/*
 * Serializable typed value entry: Type selects which of the value fields applies, and DictKey
 * names the entry.
 */
using System;

[Serializable]
public class ISD_VariableListed
{
    public ISD_PlistValueTypes Type;
    public string DictKey = string.Empty;
    public string StringValue = string.Empty;
    public int IntegerValue;
    public bool BooleanValue = true;
    public float FloatValue;
    public bool IsOpen = true;
}
