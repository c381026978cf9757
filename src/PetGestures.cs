using UnityEngine;

/// <summary>
/// The touch gestures on the main scene's pet. Screens that cover the pet switch them off while
/// they are shown and back on when they close.
/// </summary>
public class PetGestures : MonoBehaviour
{
    public static PetGestures Instance;

    /// <summary>
    /// The gesture components on the pet, wired in the scene.
    /// </summary>
    public Behaviour[] Gestures;

    private void Awake()
    {
        Instance = this;
    }

    private void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;
        }
    }

    public void Activate(bool active)
    {
        if (Gestures == null)
        {
            return;
        }

        foreach (Behaviour gesture in Gestures)
        {
            if (gesture != null)
            {
                gesture.enabled = active;
            }
        }
    }
}
