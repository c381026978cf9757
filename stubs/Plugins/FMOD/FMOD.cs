// Stand-in for FMOD Studio and its Unity integration (FMOD, FMOD.Studio, FMODUnity, FMODAsset, FMOD_Listener): every event path exists, instances start and stop, volumes and parameters hold their values; no sound. Not the real library (see README.md).
using System.Collections.Generic;
using UnityEngine;

namespace FMOD
{
    public enum RESULT
    {
        OK,
        ERR_INVALID_HANDLE
    }

    public struct VECTOR
    {
        public float x;
        public float y;
        public float z;
    }

    public struct ATTRIBUTES_3D
    {
        public VECTOR position;
    }

    /// <summary>A mixer group: holds its volume and mute flag.</summary>
    public class ChannelGroup
    {
        private float volume = 1f;
        private bool mute;

        public RESULT setMute(bool mute)
        {
            this.mute = mute;
            return RESULT.OK;
        }

        public RESULT getVolume(out float volume)
        {
            volume = this.volume;
            return RESULT.OK;
        }

        public RESULT setVolume(float volume)
        {
            this.volume = volume;
            return RESULT.OK;
        }
    }
}

namespace FMOD.Studio
{
    public enum STOP_MODE
    {
        ALLOWFADEOUT,
        IMMEDIATE
    }

    [global::System.Flags]
    public enum EVENT_CALLBACK_TYPE : uint
    {
        STOPPED = 0x00000020
    }

    public delegate RESULT EVENT_CALLBACK(EVENT_CALLBACK_TYPE type, global::System.IntPtr eventInstance, global::System.IntPtr parameters);

    public struct PARAMETER_DESCRIPTION
    {
        public string name;
    }

    /// <summary>A parameter of an event instance (events have none here: there is no bank data).</summary>
    public class ParameterInstance
    {
        internal string name;

        public RESULT getDescription(out PARAMETER_DESCRIPTION description)
        {
            description = new PARAMETER_DESCRIPTION { name = name };
            return RESULT.OK;
        }
    }

    /// <summary>A playing (or stopped) event: start, stop (raises the STOPPED callback), volume and parameter values.</summary>
    public class EventInstance
    {
        private readonly EventDescription description;
        private readonly Dictionary<int, float> parameterValues = new Dictionary<int, float>();
        private EVENT_CALLBACK callback;
        private EVENT_CALLBACK_TYPE callbackMask;
        private bool playing;
        private bool released;
        private float volume = 1f;
        private ATTRIBUTES_3D attributes;

        internal EventInstance(EventDescription description)
        {
            this.description = description;
        }

        public RESULT start()
        {
            if (released) return RESULT.ERR_INVALID_HANDLE;
            playing = true;
            return RESULT.OK;
        }

        /// <summary>
        /// The mode is ignored: both modes end playback at once, whereas FMOD plays the event's
        /// fade-out first under ALLOWFADEOUT.
        /// </summary>
        public RESULT stop(STOP_MODE mode)
        {
            if (!playing) return RESULT.OK;
            playing = false;
            // The STOPPED callback runs here, inside stop, and gets zero handles, unlike FMOD,
            // which raises it later during the Studio update and passes the instance's own handle.
            if (callback != null && (callbackMask & EVENT_CALLBACK_TYPE.STOPPED) != 0)
                callback(EVENT_CALLBACK_TYPE.STOPPED, global::System.IntPtr.Zero, global::System.IntPtr.Zero);
            if (released) description.Forget(this);
            return RESULT.OK;
        }

        /// <summary>The instance goes away once it is stopped.</summary>
        public RESULT release()
        {
            released = true;
            if (!playing) description.Forget(this);
            return RESULT.OK;
        }

        public RESULT setVolume(float volume)
        {
            this.volume = volume;
            return RESULT.OK;
        }

        public RESULT set3DAttributes(ATTRIBUTES_3D attributes)
        {
            this.attributes = attributes;
            return RESULT.OK;
        }

        /// <summary>
        /// This is always zero because there is no bank data, whereas FMOD counts the event's
        /// parameters.
        /// </summary>
        public RESULT getParameterCount(out int count)
        {
            count = 0;
            return RESULT.OK;
        }

        /// <summary>
        /// Any index gives a parameter here, whereas FMOD returns an error for an index outside the
        /// parameter count.
        /// </summary>
        public RESULT getParameterByIndex(int index, out ParameterInstance instance)
        {
            instance = new ParameterInstance { name = "" };
            return RESULT.OK;
        }

        public RESULT setParameterValueByIndex(int index, float value)
        {
            parameterValues[index] = value;
            return RESULT.OK;
        }

        public RESULT setCallback(EVENT_CALLBACK callback, EVENT_CALLBACK_TYPE callbackmask)
        {
            this.callback = callback;
            callbackMask = callbackmask;
            return RESULT.OK;
        }
    }

    /// <summary>An event (by path): makes instances and lists the live ones.</summary>
    public class EventDescription
    {
        private readonly List<EventInstance> instances = new List<EventInstance>();

        public RESULT createInstance(out EventInstance instance)
        {
            instance = new EventInstance(this);
            instances.Add(instance);
            return RESULT.OK;
        }

        public RESULT getInstanceCount(out int count)
        {
            count = instances.Count;
            return RESULT.OK;
        }

        public RESULT getInstanceList(out EventInstance[] array)
        {
            array = instances.ToArray();
            return RESULT.OK;
        }

        internal void Forget(EventInstance instance)
        {
            instances.Remove(instance);
        }
    }

    public class Bank
    {
        /// <summary>
        /// Nothing is unloaded, and the bank stays in the system's table, so getBankByID gives the
        /// same object again; FMOD invalidates the handle of an unloaded bank.
        /// </summary>
        public RESULT unload()
        {
            return RESULT.OK;
        }
    }

    /// <summary>A mixer bus: holds its volume.</summary>
    public class Bus
    {
        private float volume = 1f;

        /// <summary>
        /// The final volume is just the set volume, whereas in FMOD it also reflects snapshots and
        /// automation.
        /// </summary>
        public RESULT getVolume(out float volume, out float finalvolume)
        {
            volume = this.volume;
            finalvolume = this.volume;
            return RESULT.OK;
        }

        public RESULT setVolume(float volume)
        {
            this.volume = volume;
            return RESULT.OK;
        }
    }

    /// <summary>The Studio system: every event path, bus and bank asked for exists.</summary>
    public class System
    {
        private readonly Dictionary<string, EventDescription> events = new Dictionary<string, EventDescription>();
        private readonly Dictionary<string, Bus> buses = new Dictionary<string, Bus>();
        private readonly Dictionary<global::System.Guid, Bank> banks = new Dictionary<global::System.Guid, Bank>();

        public RESULT getEvent(string path, out EventDescription _event)
        {
            string key = path ?? "";
            if (!events.TryGetValue(key, out _event))
            {
                _event = new EventDescription();
                events[key] = _event;
            }
            return RESULT.OK;
        }

        public RESULT getBus(string path, out Bus bus)
        {
            string key = path ?? "";
            if (!buses.TryGetValue(key, out bus))
            {
                bus = new Bus();
                buses[key] = bus;
            }
            return RESULT.OK;
        }

        public RESULT getBankByID(global::System.Guid id, out Bank bank)
        {
            if (!banks.TryGetValue(id, out bank))
            {
                bank = new Bank();
                banks[id] = bank;
            }
            return RESULT.OK;
        }

        /// <summary>
        /// This always gives the origin, for any listener index, whereas FMOD gives the position
        /// set for that listener.
        /// </summary>
        public RESULT getListenerAttributes(int listener, out ATTRIBUTES_3D attributes)
        {
            attributes = new ATTRIBUTES_3D();
            return RESULT.OK;
        }
    }
}

namespace FMODUnity
{
    /// <summary>Marks a string field as an FMOD event path.</summary>
    [global::System.AttributeUsage(global::System.AttributeTargets.Field)]
    public class EventRefAttribute : PropertyAttribute
    {
    }

    /// <summary>Holds the Studio system; a new one after FrameDriver.Reset.</summary>
    public static class RuntimeManager
    {
        private static FMOD.Studio.System studioSystem = new FMOD.Studio.System();

        static RuntimeManager()
        {
            FrameDriver.ResetDone += () => studioSystem = new FMOD.Studio.System();
        }

        public static FMOD.Studio.System StudioSystem
        {
            get { return studioSystem; }
        }
    }

    public static class RuntimeUtils
    {
        public static FMOD.ATTRIBUTES_3D To3DAttributes(Vector3 position)
        {
            return new FMOD.ATTRIBUTES_3D { position = new FMOD.VECTOR { x = position.x, y = position.y, z = position.z } };
        }
    }
}
