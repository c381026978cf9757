/*
 * Shows a tooltip on press-and-hold. Pointer down starts a coroutine that waits TooltipPressDelay
 * seconds, disables the Button, then instantiates the tooltip prefab and fills its title and
 * description from I18n.Tooltips. Pointer up stops that coroutine if it is still waiting, destroys
 * any tooltip and re-enables the Button.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ButtonTooltip : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    private const float TooltipPressDelay = 0.5f;

    private IEnumerator _tooltipCoroutine;
    private UiItemTooltip _tooltip;

    public void OnPointerDown(PointerEventData eventData)
    {
        // The reference is kept so a release before the 0.5 s delay can stop the coroutine, and
        // then no tooltip appears.
        StartCoroutine(_tooltipCoroutine = TooltipShow());
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        StartCoroutine(DestroyTooltip());
    }

    private IEnumerator DestroyTooltip() {
        if (_tooltipCoroutine != null) {
            StopCoroutine(_tooltipCoroutine);
            _tooltipCoroutine = null;
        }
        if (_tooltip != null) {
            Destroy(_tooltip.gameObject);
            _tooltip = null;
        }

        // Waiting one frame before re-enabling keeps the disabled Button from turning this release
        // into a click.
        yield return null;

        Button button = GetComponent<Button>();
        if (button != null) {
            button.enabled = true;
        }
    }

    private IEnumerator TooltipShow() {
        yield return new WaitForSeconds(TooltipPressDelay);

        Button button = GetComponent<Button>();
        if (button != null) {
            button.enabled = false;
        }

        _tooltip = Instantiate(GameHandler.Instance.TooltipPrefab);

        // Looked up by this GameObject's name, so the name must be a key in I18n.Tooltips.
        I18n.TootipText texts = I18n.Tooltips[name];

        _tooltip.ItemName.text = texts.Title;
        _tooltip.ItemDesc.gameObject.SetActive(true);
        _tooltip.ItemDesc.text = texts.Desc;
    }
}
