/*
 * Serializable record of a parameter link, a target value and a duration.
 */
using System;
using UnityEngine;

[Serializable]
public class AudioParameterTarget
{
    public AudioParameterLink link;

    public float value;

    public float duration;
}
