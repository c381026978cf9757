using Pelnerix.OMG.Audio;
using UnityEngine;

/// <summary>
/// Holds one sound event and plays it at this transform.
/// </summary>
public class AudioEventSimple : MonoBehaviour
{
    [SerializeField]
    protected FMODAsset m_asset;

    public void Play()
    {
        AudioManager manager = AudioManager.Get();
        if (manager != null)
        {
            manager.PlayAsset(m_asset, transform);
        }
    }
}
