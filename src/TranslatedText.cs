using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows on the Text of its GameObject the translation of Key in the current language. Assigning
/// text sets the key; a value with no translation is shown as it is.
/// </summary>
public class TranslatedText : MonoBehaviour
{
    public string Key;

    public string text
    {
        get { return Key; }
        set
        {
            Key = value;
            Refresh();
        }
    }

    private void Start()
    {
        Refresh();
    }

    public void Refresh()
    {
        Text label = GetComponent<Text>();
        if (label == null)
        {
            return;
        }

        label.text = TranslationBase.Instance != null ? TranslationBase.Instance.GetTranslationFor(Key) : Key;
    }
}
