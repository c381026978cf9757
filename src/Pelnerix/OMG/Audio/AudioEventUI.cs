using UnityEngine;

namespace Pelnerix.OMG.Audio
{
    /// <summary>
    /// One-shot sounds of the UI controls.
    /// </summary>
    public static class AudioEventUI
    {
        /// <summary>
        /// Plays the asset at origin through the AudioManager; does nothing without one. With
        /// registerParameters the instance follows the tracked parameters until it stops.
        /// </summary>
        public static void PlayUISound(FMODAsset asset, Transform origin, bool registerParameters)
        {
            AudioManager manager = AudioManager.Get();
            if (manager == null)
            {
                return;
            }

            FMOD.Studio.EventInstance instance = manager.PlayAsset(asset, origin);
            if (instance != null && registerParameters)
            {
                manager.RegisterEventInstance(instance, true);
            }
        }
    }
}
