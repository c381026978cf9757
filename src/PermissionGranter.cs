/*
 * Asks for an Android runtime permission through a Java plugin class. The plugin gets a translated
 * title and message, looked up under the keys "<permission>.title" and "<permission>.message". It
 * also gets the names of the callback GameObject and method as plain strings. Only permissions
 * listed in PermissionSet are accepted.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PermissionGranter
{
    public const string RecordAudio = "android.permission.RECORD_AUDIO";

    public PermissionGranter()
    {
    }

    private static readonly HashSet<string> PermissionSet = new HashSet<string>
    {
        RecordAudio
    };

    public static void GrantPermission(GameObject callbackGameObject, Action<string> callbackMethod, string permission)
    {
        if (!PermissionSet.Contains(permission))
            throw new NotSupportedException(permission);
        AndroidJavaClass cls = new AndroidJavaClass("com.pelnerix.android.plugin.PermissionGranter");
        // Only the method's name crosses to Java, not the delegate or its target object.
        cls.CallStatic("grantPermission", TranslatedTitle(permission), TranslatedMessage(permission), callbackGameObject.name, callbackMethod.Method.Name, permission);
    }

    private static string TranslatedTitle(string permission)
    {
        return TranslationBase.Instance.GetTranslationFor(string.Format("{0}.title", permission));
    }

    private static string TranslatedMessage(string permission)
    {
        return TranslationBase.Instance.GetTranslationFor(string.Format("{0}.message", permission));
    }

    /// <summary>
    /// Public, unlike the title and message lookups, and reads the "&lt;permission&gt;.explain"
    /// key.
    /// </summary>
    public static string TranslatedExplain(string permission)
    {
        return TranslationBase.Instance.GetTranslationFor(string.Format("{0}.explain", permission));
    }
}
