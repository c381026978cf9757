using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The money panel: the kamas and gems texts that dialogs fill and count up.
/// </summary>
public class UiMoneyController : MonoBehaviour
{
    public Text KamaText;
    public Text GemsText;
}
