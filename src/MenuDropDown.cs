/*
 * Expands and collapses a vertical drop-down of menu buttons by tweening the layout's spacing. The
 * last button found among its children opens the drop-down. The pet, social and misc buttons,
 * unless one of them is that button, switch the parent MenuMain to their screen. While it is open,
 * any mouse release or the end of the first touch collapses it again.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using DG.Tweening;

[RequireComponent(typeof(VerticalLayoutGroup))]
public class MenuDropDown : MonoBehaviour {
  private bool _open;
  private Sequence _tween;

  public Button BtnPet;
  public Button BtnSocial;
  public Button BtnMisc;

  void Awake() {
    var layout = GetComponent<VerticalLayoutGroup>();

    // One reusable paused sequence: spacing tweens to 10 starting at 0.02s over 0.1s, and the
    // callback at 0.1s sets _open, so Update only reacts once the expansion has finished.
    _tween = DOTween.Sequence().InsertCallback(0f, () => { _open = false; })
                               .InsertCallback(0.1f, () => { _open = true; })
                               .Insert(0.02f, DOTween.To(() => layout.spacing, v => { layout.spacing = v; }, 10f, 0.1f))
                               .SetAutoKill(false)
                               .Pause();

    var btns = GetComponentsInChildren<Button>();
    var firstChild = btns.Last();
    firstChild.onClick.AddListener(ScrollIn);

    var main = GetComponentInParent<MenuMain>();

    if (BtnPet != firstChild) {
      BtnPet.onClick.AddListener(() => { main.SwitchToPet(null); });
    }

    if (BtnSocial != firstChild) {
      BtnSocial.onClick.AddListener(() => { main.SwitchToSocial(); });
    }
    if (BtnMisc != firstChild) {
      BtnMisc.onClick.AddListener(() => { main.SwitchToMisc(); });
    }
  }

  void Update() {
    if (!_open) {
      return;
    }

    bool mouseUp = Input.GetMouseButtonUp(0);
    bool tapEnded = Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Ended;
    if (!mouseUp && !tapEnded) {
      return;
    }

    ScrollOut();
  }

  void ScrollIn() {
    if (_open) {
      return;
    }

    _tween.PlayForward();

    var main = GetComponentInParent<MenuMain>();
    main.CloseAll();
  }

  void ScrollOut() {
    _tween.PlayBackwards();
  }
}
