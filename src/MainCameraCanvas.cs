/*
 * Attaches this canvas to the main camera on the FrontUI sorting layer. When UseSoundSnapshot is
 * set, it also plays the "Interface" audio snapshot for as long as the canvas exists.
 */
using Pelnerix.OMG.Audio;
using FMOD.Studio;
using UnityEngine;

[RequireComponent(typeof(Canvas))]
public class MainCameraCanvas : MonoBehaviour
{
    public bool UseSoundSnapshot = false;

    private EventInstance _snapshot;
    private void Awake()
    {
        Canvas canvas = GetComponent<Canvas>();
        canvas.worldCamera = Camera.main;
        canvas.sortingLayerName = "FrontUI";

        if (UseSoundSnapshot)
        {
            _snapshot = AudioManager.Get().PlaySnapshot("Interface");
        }
    }

    private void OnDestroy()
    {
        // Get may return null, for example during shutdown, so it is checked before stopping the
        // snapshot.
        if (AudioManager.Get() != null)
        {
            AudioManager.Get().StopSnapshot(_snapshot);
        }
    }
}
