/*
 * Singleton registry mapping each source property name to a list of target names. Bind adds
 * entries, and FirePropertyUpdate logs an error for a name that was never bound.
 */
using System.Collections.Generic;

public class PropertyManager
{
    public static PropertyManager Instance = new PropertyManager();

    private struct Property
    {
        private UnityEngine.MonoBehaviour mb;
        private string propertyName;
    }

	readonly Dictionary<string, List<string>> _properties = new Dictionary<string, List<string>>();

	public void Bind(string sourceProperty, string targetProperty)
    {
        // The target list is created on first use. Binding the same pair twice stores the target
        // twice.
        if (!_properties.ContainsKey(sourceProperty))
        {
            _properties[sourceProperty] = new List<string>();
        }
        _properties[sourceProperty].Add(targetProperty);
    }

    public void FirePropertyUpdate(string sourceProperty)
    {
        if (!_properties.ContainsKey(sourceProperty))
        {
            UnityEngine.Debug.LogError("Unknown property ! " + sourceProperty);
        }
        
    }
}
