/*
 * Base for the numeric red badges: it starts hidden and non-interactive, and subclasses set Count
 * and alpha.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(CanvasGroup))]
public class UiRedCount : MonoBehaviour 
{
    public Text Text;

    [HideInInspector] 
    public CanvasGroup Cg;

    public int Count
    {
        // Parsed back from the label text, so a non-numeric label makes int.Parse throw.
        get { return int.Parse(Text.text); }
        set { Text.text = value.ToString(); }
    }

    protected virtual void Awake()
    {
        Cg = GetComponent<CanvasGroup>();
        // Raycasts are off, so the badge never intercepts taps meant for the button beneath it.
        Cg.blocksRaycasts = false;
        Cg.interactable = false;
        Cg.alpha = 0;
    }
}
