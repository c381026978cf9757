/*
 * Builds and animates modal message boxes. Callers add buttons, an optional default (back) button
 * and named text inputs, then call ScrollIn. A static list shared by all boxes sets each canvas's
 * sorting order and turns pet gestures off while any box is open. Any button scrolls its box out;
 * after the exit animation, the OnScrollOut action runs and the box is destroyed. Each box runs at
 * most one of its button callbacks.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Pelnerix.OMG.Audio;

[RequireComponent(typeof(HorizontalLayoutGroup))]
public class MessageBoxInputLayout : MonoBehaviour
{
    public InputField InputField;
    public Text Message;
    public Text PlaceHolder;
}

[RequireComponent(typeof(Canvas))]
public class UiMessageBoxController : MonoBehaviour
{
    /// <summary>
    /// Selects the button sprite; inside this class it hides UnityEngine.Color.
    /// </summary>
    public enum Color
    {
        Green,
        Orange,
        Red
    }

    /// <summary>
    /// Canvases of all open boxes across instances, in the order they were opened.
    /// </summary>
    private static readonly List<Canvas> Boxs = new List<Canvas>();

    public RectTransform ScrollPanel;

    public Text Message;

    public VerticalLayoutGroup InputLayout;
    public MessageBoxInputLayout Input;
    public MessageBoxInputLayout InputText;
    public HorizontalLayoutGroup ButtonLayout;

    public Button Button;
    public Sprite GreenTexture;
    public Sprite OrangeTexture;
    public Sprite RedTexture;

    private Action _onScrollOut;

    private readonly Dictionary<string, InputField> _inputs = new Dictionary<string, InputField>();
    private bool _hasDefaultButton;
    /// <summary>
    /// Shared by all buttons of this box, so the first callback to run blocks every later one.
    /// </summary>
    private bool _callBackInvoked;

    private void Start()
    {
        // The canvas renders through the main camera as it is when Start runs.
        GetComponent<Canvas>().worldCamera = Camera.main;
    }

    public void AddButton(Color color, string text, UnityAction callback = null)
    {
        var button = Instantiate(Button, ButtonLayout.transform, false);
        var image = button.GetComponent<Image>();
        switch (color)
        {
            case Color.Green:
                image.sprite = GreenTexture;
                break;
            case Color.Orange:
                image.sprite = OrangeTexture;
                break;
            case Color.Red:
                image.sprite = RedTexture;
                break;
            default:
                // Reached only for an integer cast to Color outside the three defined values.
                throw new ArgumentOutOfRangeException();
        }

        button.GetComponentInChildren<Text>().text = text;
        // Click listeners run in order: scroll out, cancel the back handler if a default button
        // exists, then the guarded callback.
        button.onClick.AddListener(ScrollOut);
        button.onClick.AddListener(() =>
        {
            if (_hasDefaultButton)
            {
                GlobalInputManager.Instance.OnBackCancel();
            }
        });
        if (callback != null) button.onClick.AddListener(InvokeCallback(callback));
    }

    private UnityAction InvokeCallback(UnityAction callback)
    {
        return () =>
        {
            if (_callBackInvoked) return;

            _callBackInvoked = true;
            callback();
        };
    }

    /// <summary>
    /// The default button itself only triggers PlayBack. The actual close and callback are in the
    /// handler registered with OnBack, so the device back action and this button share one path.
    /// </summary>
    public void SetDefaultButton(Color color, string text, UnityAction callback = null)
    {
        _hasDefaultButton = true;

        var button = Instantiate(Button, ButtonLayout.transform, false);
        var image = button.GetComponent<Image>();
        switch (color)
        {
            case Color.Green:
                image.sprite = GreenTexture;
                break;
            case Color.Orange:
                image.sprite = OrangeTexture;
                break;
            case Color.Red:
                image.sprite = RedTexture;
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }

        button.GetComponentInChildren<Text>().text = text;
        button.onClick.AddListener(() => { GlobalInputManager.Instance.PlayBack(); });

        GlobalInputManager.Instance.OnBack(() =>
        {
            ScrollOut();
            if (callback != null)
                InvokeCallback(callback)();
        });
    }

    public void AddInput(string identifier, string text, string placeholder, bool hideInput = false, int characterLimit = 0)
    {
        var input = Instantiate(InputText, InputLayout.transform, false);
        // Empty or null label text becomes a single space.
        input.Message.text = !string.IsNullOrEmpty(text) ? text : " ";
        // A limit of 0 leaves input length unlimited in Unity's InputField.
        input.InputField.characterLimit = characterLimit;
        input.PlaceHolder.text = placeholder;
        if (hideInput)
        {
            input.InputField.contentType = InputField.ContentType.Password;
        }

        // Adding an identifier again replaces the earlier field in the lookup, though both fields
        // remain in the layout.
        _inputs[identifier] = input.InputField;
    }

    public void OnScrollOut(Action action)
    {
        _onScrollOut = action;
    }

    /// <summary>
    /// An identifier never added throws KeyNotFoundException.
    /// </summary>
    public string GetInput(string identifier)
    {
        return _inputs[identifier].text;
    }

    public void ScrollIn()
    {
        // Only the first open box turns gestures off.
        if (Boxs.IsEmpty()) EnableGestures(false);

        var canvas = GetComponent<Canvas>();
        // Sorting order grows with each open box, so a second box gets 11 and draws above the
        // first at 10.
        canvas.sortingOrder = 10 + Boxs.Count;

        Boxs.Add(canvas);
        ScrollPanel.DOAnchorPosY(-300f, .5f)
            .SetEase(Ease.OutElastic, 1f, .4f);
        AudioManager.Play("event:/GUI/GUI_Panel");
    }

    public void ScrollOut()
    {
        var canvas = GetComponent<Canvas>();
        // Gestures come back only when the last open box is removed; the box is destroyed only
        // after the 0.2 s exit tween.
        Boxs.Remove(canvas);

        if (Boxs.IsEmpty()) EnableGestures(true);

        ScrollPanel.DOAnchorPosY(300f, .2f)
            .SetEase(Ease.InBack)
            .OnComplete(() =>
            {
                if (_onScrollOut != null) _onScrollOut();
                Destroy(gameObject);
            });
        AudioManager.Play("event:/GUI/GUI_Panel");
    }

    /// <summary>
    /// Skips the call when no PetGestures instance exists.
    /// </summary>
    private static void EnableGestures(bool enable)
    {
        if (PetGestures.Instance != null)
        {
            PetGestures.Instance.Activate(enable);
        }
    }
}
