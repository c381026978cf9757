/*
 * Plays an FMOD event through the tagged audio manager while this component is enabled. OnEnable
 * calls Play, which asks the manager to play the asset and keeps the returned instance in
 * m_instance. OnDisable calls Stop, which stops that instance with the configured mode, releases
 * it and clears the field.
 */
using Pelnerix.OMG.Audio;
using FMOD.Studio;
using UnityEngine;

public class AudioPlayWhileEnable : MonoBehaviour
{
    [SerializeField]
    protected FMODAsset m_asset;

    [SerializeField]
    protected bool m_registerParameters;

    [SerializeField]
    protected bool m_removeSpatialization;

    [SerializeField]
    protected STOP_MODE m_stopMode;

    protected EventInstance m_instance;

    private void OnEnable()
    {
        Play();
    }

    private void OnDisable()
    {
        Stop();
    }

    public void Play()
    {
        // FindWithTag returns null when no object has the tag, so GetComponent is only called
        // on an object that was found.
        GameObject audioManagerObject = GameObject.FindWithTag("AudioManager");
        AudioManager component = (audioManagerObject != null) ? audioManagerObject.GetComponent<AudioManager>() : null;
        if (!ReferenceEquals(null, component))
        {
            // When spatialization is removed, null is passed instead of this object's transform.
            Transform transform = (!m_removeSpatialization) ? base.transform : null;
            EventInstance eventInstance = component.PlayAsset(m_asset, transform, false);
            if (!ReferenceEquals(null, eventInstance))
            {
                if (m_registerParameters)
                {
                    // Parameter registration is opt-in per component.
                    component.RegisterEventInstance(eventInstance, true);
                }
                m_instance = eventInstance;
            }
        }
    }

    public void Stop()
    {
        if (null != m_instance)
        {
            m_instance.stop(m_stopMode);
            m_instance.release();
            // Clearing the field makes a repeated Stop do nothing.
            m_instance = null;
        }
    }
}
