/*
 * Runs the tutorial's bottom menu by pulsing buttons to highlight them and attaching one-shot
 * click listeners. WaitClick highlights a button and adds a listener that removes itself, stops
 * the pulse, then runs the callback. The food and medic waits first swap the main panel for the
 * items panel, which shows only the matching item. Start shows the main panel; Disable stops every
 * pulse and leaves the four buttons inert.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// The tutorial's bottom menu: its main buttons, and the items panel opened by the food and medic
/// buttons. A button waited on is highlighted and answers one click.
/// </summary>
public class TutoMenu : MonoBehaviour
{
    public Button BtnFood;
    public Button BtnMedic;
    public Button BtnShop;
    public Button BtnGame;

    public RectTransform PanelMain;
    public RectTransform PanelItems;

    public TutoItem ItemFood;
    public TutoItem ItemSoap;

    void Start()
    {
        SwitchToMain();
    }

    public void FocusFood()
    {
        Focus(BtnFood, true);
    }

    public void FocusGame()
    {
        Focus(BtnGame, true);
    }

    public void WaitClickFood(Action onClick)
    {
        WaitClick(BtnFood, () =>
        {
            OpenItems(ItemFood);
            onClick();
        });
    }

    public void WaitClickMedic(Action onClick)
    {
        WaitClick(BtnMedic, () =>
        {
            OpenItems(ItemSoap);
            onClick();
        });
    }

    public void WaitClickShop(Action onClick)
    {
        WaitClick(BtnShop, onClick);
    }

    public void SwitchToMain()
    {
        PanelItems.gameObject.SetActive(false);
        PanelMain.gameObject.SetActive(true);
    }

    /// <summary>
    /// Ends the menu's part: no highlight, and no button answers any more.
    /// </summary>
    public void Disable()
    {
        foreach (var button in new[] { BtnFood, BtnMedic, BtnShop, BtnGame })
        {
            Focus(button, false);
            button.interactable = false;
        }
    }

    void OpenItems(TutoItem item)
    {
        PanelMain.gameObject.SetActive(false);
        PanelItems.gameObject.SetActive(true);
        // Exactly one item stays visible: passing ItemSoap hides ItemFood, and the reverse.
        ItemFood.gameObject.SetActive(item == ItemFood);
        ItemSoap.gameObject.SetActive(item == ItemSoap);
    }

    void WaitClick(Button button, Action onClick)
    {
        Focus(button, true);

        // Declared before assignment so the lambda can remove itself; each WaitClick adds its own
        // listener, so two waits on one button both run on one click.
        UnityAction listener = null;
        listener = () =>
        {
            button.onClick.RemoveListener(listener);
            Focus(button, false);
            onClick();
        };
        button.onClick.AddListener(listener);
    }

    static void Focus(Button button, bool enable)
    {
        var target = button.transform;
        // Killing tweens and resetting the scale keeps pulses from stacking and leaves a stopped
        // button at its normal size, not mid-pulse.
        target.DOKill();
        target.localScale = Vector3.one;

        if (enable)
        {
            // Loops endlessly between scale 1 and 1.2, each half taking 0.4 seconds.
            target.DOScale(1.2f, 0.4f).SetLoops(-1, LoopType.Yoyo);
        }
    }
}
