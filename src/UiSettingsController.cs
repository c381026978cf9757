using UnityEngine;

/// <summary>
/// The settings corner of the main scene's overlay, held by InGameUIController. Its buttons are
/// wired in the scene, so the code calls nothing on it.
/// </summary>
public class UiSettingsController : MonoBehaviour
{
}
