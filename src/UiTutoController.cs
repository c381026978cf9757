using System;
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// One tutorial dialog: the guide's picture and a speech typed letter by letter. A tap while the
/// text is typing shows it whole; a tap once it is whole closes the dialog and runs its close
/// callback. The placeholder made by SetEmpty shows nothing and does not close on a tap.
/// </summary>
public class UiTutoController : MonoBehaviour, IPointerClickHandler
{
    public Image GreyBG;
    public Image Otomai;
    public Text Speech;
    /// <summary>
    /// Seconds between two typed letters.
    /// </summary>
    public float LetterDelay = 0.02f;

    private string _speech = string.Empty;
    private Action _onTextEnd;
    private Action _onClose;
    private bool _typing;
    private bool _empty;
    private bool _closed;
    private float _freezeEnd;

    public void SetEmpty()
    {
        _empty = true;
        Otomai.gameObject.SetActive(false);
        Speech.gameObject.SetActive(false);
    }

    /// <summary>
    /// Taps are ignored for this many seconds, so the tap that closed the previous dialog does not
    /// skip this one.
    /// </summary>
    public void FreezeSkip(float duration)
    {
        _freezeEnd = Time.time + duration;
    }

    public void SetOtomai(Sprite sprite)
    {
        Otomai.sprite = sprite;
    }

    public void SetSpeech(string speech, Action onTextEnd)
    {
        _speech = speech ?? string.Empty;
        _onTextEnd = onTextEnd;
        Speech.text = string.Empty;
        _typing = true;
        StartCoroutine(TypeSpeech());
    }

    public void OnClose(Action onClose)
    {
        _onClose = onClose;
    }

    IEnumerator TypeSpeech()
    {
        for (int i = 1; i <= _speech.Length; i++)
        {
            Speech.text = _speech.Substring(0, i);
            yield return new WaitForSeconds(LetterDelay);
        }
        TextEnd();
    }

    void TextEnd()
    {
        _typing = false;
        Speech.text = _speech;
        var onTextEnd = _onTextEnd;
        _onTextEnd = null;
        if (onTextEnd != null)
        {
            onTextEnd();
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (_empty || _closed || Time.time < _freezeEnd)
        {
            return;
        }

        if (_typing)
        {
            StopAllCoroutines();
            TextEnd();
            return;
        }

        // The dialog is gone before the callback runs, so the callback may spawn the next one.
        _closed = true;
        Destroy(gameObject);
        if (_onClose != null)
        {
            _onClose();
        }
    }
}
