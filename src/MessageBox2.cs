/*
 * Persistent singleton that creates message boxes from one prefab per BoxType. It survives scene
 * loads, and any later copy destroys itself. Create returns a fresh, unconfigured instance that
 * the caller fills in and shows, as Disconnect does.
 */
using System.Collections.Generic;
using UnityEngine;

public class MessageBox2 : MonoBehaviour
{
    public enum BoxType
    {
        Default,
        OtpTimeFailed
    }

    public static MessageBox2 Instance;

    public UiMessageBoxController MessageBoxPrefab;
    public UiMessageBoxController OtpTimeFailed;

    private Dictionary<BoxType, UiMessageBoxController> _boxes;

    void Awake()
    {
        if (Instance != null)
        {
            Destroy(gameObject);
            return;
        }

        Instance = this;
        DontDestroyOnLoad(gameObject);
        _boxes = new Dictionary<BoxType, UiMessageBoxController>
        {
            {BoxType.Default, MessageBoxPrefab},
            {BoxType.OtpTimeFailed, OtpTimeFailed},
        };
    }

    public UiMessageBoxController Create(BoxType type = BoxType.Default)
    {
        // Types missing from the map fall back to the default prefab. Each call creates a new
        // instance.
        return Instantiate(!_boxes.ContainsKey(type) ?  MessageBoxPrefab : _boxes[type]);
    }
}
