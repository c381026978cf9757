/*
 * Serializable record pairing a parameter link with a name and default value.
 */
using System;
using UnityEngine;

[Serializable]
public class AudioParameterDefinition
{
    public AudioParameterLink link;

    public string name;

    public float defaultValue;
}
