/// <summary>
/// Six plist value kinds, String zero through Dictionary five.
/// </summary>
public enum ISD_PlistValueTypes
{
	String,
	Integer,
	Float,
	Boolean,
	Array,
	Dictionary
}
