using System.Collections.Generic;
using FMOD.Studio;
using UnityEngine;

#if UNITY_EDITOR
using UnityEditor;
using UnityEditorInternal;
#endif

/// <summary>
/// Hold the current value of a parameter that get the same name and values in all FMOD events
/// <para>This class shall only be registered in <see cref="AudioManager"/></para>
/// </summary>
public class AudioParameterState
{
    protected float m_value;
    protected Dictionary<EventInstance, int> m_listeners = new Dictionary<EventInstance, int>(1);

    public AudioParameterState(float defaultValue = 0.0f)
    {
        m_value = defaultValue;
    }

    public float value
    {
        get { return m_value; }
        set
        {
            if (m_value != value)
            {
                m_value = value;
                NotifyListeners();
            }
        }
    }

    public int listenerCount
    {
        get { return m_listeners.Count; }
    }

    public void AddListener(EventInstance eventInstance, int parameterIndex)
    {
        m_listeners.Add(eventInstance, parameterIndex);
        eventInstance.setParameterValueByIndex(parameterIndex, m_value);
    }

    public void RemoveListener(EventInstance eventInstance)
    {
        m_listeners.Remove(eventInstance);
    }

    public void Clear()
    {
        m_listeners.Clear();
    }

    protected void NotifyListeners()
    {
        foreach (KeyValuePair<EventInstance, int> listener in m_listeners)
        {
            listener.Key.setParameterValueByIndex(listener.Value, m_value);
        }
    }
}
