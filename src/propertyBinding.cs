/*
 * Copies one property value from Source to Target once, at Start, using reflection.
 * Convert.ChangeType converts the value to the target property's type. The static helper collects
 * public properties whose type is primitive, decimal or string.
 */
using System;
using System.Collections.Generic;
using MiniJSON;
using System.Linq;
using System.Reflection;
using UnityEngine;

[System.Serializable]
public class PropertyBinding : MonoBehaviour
{
    public string SourcePropertyInfo = string.Empty;
    public string TargetPropertyInfo = string.Empty;

    public MonoBehaviour Source;
    public MonoBehaviour Target;

    void Start()
    {
        BindProperties();
    }

    public void BindProperties()
    {
        Debug.Log(SourcePropertyInfo + "Bind properties... " + SourcePropertyInfo + " -> " + TargetPropertyInfo);

        // Both names must match public properties. GetProperty returns null for an unknown name.
        object value = Source.GetType().GetProperty(SourcePropertyInfo).GetValue(Source, null);
        PropertyInfo targetPi = Target.GetType().GetProperty(TargetPropertyInfo);
        // ChangeType needs an IConvertible value, e.g. the int 3 becomes the string "3" for a
        // string target.
        targetPi.SetValue(Target, Convert.ChangeType(value, targetPi.PropertyType), null);
    }

    public static PropertyInfo[] GetFilteredPropertyInfos(Type type)
    {
        return GetFilteredPropertyInfos(type, new List<PropertyInfo>());
    }

    private static PropertyInfo[] GetFilteredPropertyInfos(Type type, List<PropertyInfo> cumulator)
    {
        // Every match goes into the shared cumulator list, which is then returned as an array.
        Array.ForEach(type.GetProperties(), (PropertyInfo info) =>
        {
            Type propertyType = info.PropertyType;

            // Properties declared by System.Type itself are skipped.
            if (info.DeclaringType == typeof (Type))
            {
                return;
            }

            // Only a property typed exactly as Component is recursed into, adding Component's own
            // properties to the same list.
            if (propertyType == typeof(Component))
            {
                GetFilteredPropertyInfos(propertyType, cumulator);
            }
            else if (propertyType.IsPrimitive || propertyType == typeof(decimal) || propertyType == typeof(string))
            {
                cumulator.Add(info);
            }
        });
        return cumulator.ToArray();
    }
}
