/*
 * Static factory for a modal box loaded from Resources. A static flag allows one box at a time: it
 * is set on creation and cleared in OnDestroy. The box type picks one of four panels, and each
 * button in that panel runs the action at its own position, then destroys the box.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class MessageBox : MonoBehaviour
{
    /// <summary>
    /// Shared by all boxes. It stays true until the open box is destroyed.
    /// </summary>
    public static bool MessageBoxOpenned = false;

	public delegate void ButtonClickedHandler();

	public enum MessageBoxType
	{
		YesNo,
		Ok,
		InputText,
		Retry
	}

    public CanvasRenderer InputTextPanel;
    public CanvasRenderer RetryPanel;
    public Text Message;
    public CanvasRenderer OkPanel;
    public CanvasRenderer YesNoPanel;
    public InputField input;
    private Action<MessageBox> _onClickNo;
    private Action<MessageBox> _onClickYes;

    public static void CreateMessageBox(string message, MessageBoxType messageBoxType, params Action<MessageBox>[] actions)
    {
        // A request made while a box is open is dropped, not queued.
        if (MessageBoxOpenned)
        {
            return;
        }
        GameObject go = (GameObject)Instantiate(Resources.Load("Prefabs/ui/MessageBox"));
        MessageBox mb = go.GetComponent<MessageBox>();
        mb.Message.text = message;
        InitMessageBoxType(mb, messageBoxType, actions);
        MessageBoxOpenned = true;
    }

    private static void InitMessageBoxType(MessageBox messageBox, MessageBoxType messageBoxType, Action<MessageBox>[] actions)
    {
        CanvasRenderer panel = null;
        switch (messageBoxType)
        {
            case MessageBoxType.Ok:
                panel = messageBox.OkPanel;
                break;
            case MessageBoxType.YesNo:
                panel = messageBox.YesNoPanel;
                break;
            case MessageBoxType.InputText:
                panel = messageBox.InputTextPanel;
                break;
            case MessageBoxType.Retry:
                panel = messageBox.RetryPanel;
                break;
        }
        if(panel == null)
        {
            return;
        }
        panel.gameObject.SetActive(true);

        int count = 0;
        // Buttons are matched to actions in hierarchy order. If there are fewer actions than
        // buttons, the extra buttons only close the box.
        var buttons = panel.GetComponentsInChildren<Button>();
        foreach (var b in buttons)
        {
            // Copying the index gives each listener its own value instead of the final count.
            int index = count;
			b.onClick.AddListener(() =>
			{
				if (actions != null && actions.Length > index)
				{
					actions[index](messageBox);
				}
				Destroy(messageBox.gameObject);
			});
            count++;
        }
    }

    void OnDestroy()
    {
        MessageBoxOpenned = false;
    }
}
