// Stand-in for the Unity in-game log viewer plug-in (Reporter): the component the Reporter prefab carries; it shows nothing. Not the real library (see README.md).
using UnityEngine;

public class Reporter : MonoBehaviour
{
}
