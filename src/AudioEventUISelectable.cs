/*
 * Gives UI audio components a shared PlaySound that passes the asset, this transform and the
 * m_registerParameters flag to AudioEventUI.PlayUISound.
 */
using Pelnerix.OMG.Audio;
using UnityEngine;

public abstract class AudioEventUISelectable : MonoBehaviour
{
    [SerializeField]
    protected bool m_registerParameters;

    protected void PlaySound(FMODAsset asset)
    {
        AudioEventUI.PlayUISound(asset, transform, m_registerParameters);
    }
}
