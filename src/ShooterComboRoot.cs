/*
 * Drives the combo display from the combo count that ShooterUI passes each frame. A count of one
 * or less hides the label and empties the fill. Higher counts show "x N", pop the label whenever
 * the count rises, and trigger the kill-chain animation on crossing a multiple of ten.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ShooterComboRoot : MonoBehaviour {
    public Text ComboLabel;
    public Image ComboFillRatio;
    public GameObject KillChain;
    private int m_previousCombo;
    public void Awake() {
        KillChain.transform.localScale = Vector3.zero;
    }

    public void Advance(int combo) {
        if (combo <= 1) {
            ComboLabel.gameObject.SetActive(false);
            m_previousCombo = combo;
            ComboFillRatio.fillAmount = 0.0f;
            return;
        }

        if (combo > m_previousCombo) {
            ComboLabel.transform.localScale = 1.5f * Vector3.one;
            DOTween.Sequence()
                .Insert(0.0f, ComboLabel.transform.DOScale(Vector3.one, 0.3f).SetEase(Ease.InOutBounce, 1.0f, 0.6f))
                .SetAutoKill(false)
                .Play();

            // Integer division compares the tens: going from 9 to 10 gives 1 > 0 and fires, while
            // going from 10 to 11 gives 1 > 1 and does not.
            if (combo / 10 > m_previousCombo / 10)
            {
                KillChain.GetComponent<Animator>().SetTrigger("Combo");
                DOTween.Sequence()
                    .Insert(0.0f, ComboLabel.transform.DOScale(Vector3.one, 0.3f).SetEase(Ease.InOutBounce, 1.0f, 0.6f))
                    .SetAutoKill(false)
                    .Play();
            }
        }

        ComboLabel.gameObject.SetActive(true);
        ComboLabel.text = "x " + combo;

        ComboFillRatio.fillAmount = ShooterGameHandler.Instance.GetComboTimerRatio();
        m_previousCombo = combo;
    }
}
