// Stand-in for the FMOD Unity integration: FMODAsset (an event reference) and FMOD_Listener (the listener component). Not the real library (see README.md).
using UnityEngine;

/// <summary>An FMOD event asset: its id and path.</summary>
public class FMODAsset : ScriptableObject
{
    public string id;
    public string path;
}

/// <summary>The FMOD listener component (nothing to hear here).</summary>
public class FMOD_Listener : MonoBehaviour
{
}
